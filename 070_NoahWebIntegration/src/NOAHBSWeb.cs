using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using static NoahWebIntegration.NOAHBSIntegHost;
namespace NoahWebIntegration
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public partial class NOAHBSWeb : INoahBusinessIntegrationWebInterface
    {
        /// <summary>
        /// All requests share this one data layer through the singleton instance.
        /// </summary>
        private NOAHBSIntegServerDBCore.NoahBSIntegServerDblayer noahBSIntegServerDblayer = new NOAHBSIntegServerDBCore.NoahBSIntegServerDblayer();
        private delBesQuery besQueryHandler;
        private delHaltTransmitter haltTransmitterHandler;
        private delCancelJob cancelJobHandler;
        private delResendJob resendJobHandler;
        private delStatusJob statusJobHandler;
        private PatientDataReceived patientDataImportedHandler;

        /// <summary>
        /// The host subscribes once; every call of the business system is handed on through these.
        /// </summary>
        public event delBesQuery doBesQuery
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                besQueryHandler += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                besQueryHandler -= value;
            }
        }

        public event delHaltTransmitter doHaltTransmitter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                haltTransmitterHandler += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                haltTransmitterHandler -= value;
            }
        }

        public event delCancelJob doCancelJob
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                cancelJobHandler += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                cancelJobHandler -= value;
            }
        }

        public event delResendJob doResendJob
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                resendJobHandler += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                resendJobHandler -= value;
            }
        }

        public event delStatusJob doStatusJob
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                statusJobHandler += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                statusJobHandler -= value;
            }
        }

        public event PatientDataReceived PatientDataImported
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                patientDataImportedHandler += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                patientDataImportedHandler -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PatientUpdate(string oldBackEndSystemPatientId, string backEndSystemPatientId)
        {
            OnPatientImport(this, new PatientDataReceivedArg { WebInputEnum = WebInputEnum.PatientUpdate, OldBesPid = oldBackEndSystemPatientId, BesPid = backEndSystemPatientId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportConfigurationSettings(NOAHBSIntegServerDBCore.ConfigurationType cfgType, string data)
        {
            OnPatientImport(this, new PatientDataReceivedArg { WebInputEnum = WebInputEnum.ConfigurationImport, TypeOfConfiguration = cfgType, Data = data });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportPatients(string NoahLocation, string BusinessSystemUser, string data)
        {
            // The data is kept in the inbox first (under the PATIENT inbox type), so nothing is lost
            // when the import fails; the subscriber marks the row done.
            int inboxId = noahBSIntegServerDblayer.PutINBOXData("PATIENT", 1, "PATIENTDATA", data);
            OnPatientImport(this, new PatientDataReceivedArg { WebInputEnum = WebInputEnum.PatientImport, NoahLocation = NoahLocation, BusinessSystemUser = BusinessSystemUser, Data = data, InboxId = inboxId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPatientImport(object obj, PatientDataReceivedArg patientDataReceivedArg)
        {
            if (patientDataImportedHandler != null)
            {
                patientDataImportedHandler(obj, patientDataReceivedArg);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string DoQuery(string businesssystemuser, string data)
        {
            // The query result is null when nobody answers queries.
            return besQueryHandler == null ? null : besQueryHandler(businesssystemuser, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HaltTransmitter(bool bHalt)
        {
            if (haltTransmitterHandler != null)
            {
                haltTransmitterHandler(bHalt);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CancelJob(string jobid)
        {
            return cancelJobHandler != null && cancelJobHandler(jobid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int RequestWELVOLIAConformanceLevel(int requestlevel)
        {
            // Returns 0 whatever level is requested, so the caller cannot tell which level was
            // granted.
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Resend(string jobid)
        {
            return resendJobHandler != null && resendJobHandler(jobid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JobStatus[] Status(string jobid)
        {
            // Null, not an empty array, when nobody keeps jobs.
            return statusJobHandler == null ? null : statusJobHandler(jobid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetImageCreatorAssemblyPath()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string NullOrLength(string s)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetImageOfData(int datatypecode, int dataformatcode, string publicdata, int height, int width, int dpi, string imagetype, int regioncode, int languagecode, Property[] additionalProperties)
        {
            // Returns null for every data type and size, so a client gets no image string whatever
            // the inputs.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetImageOfAudiogramData(int datatypecode, int dataformatcode, string publicdata, int height, int width, int dpi, string imagetype, int regioncode, int languagecode, Property[] additionalProperties)
        {
            return null;
        }

        /// <summary>
        /// Being MarshalByRefObject lets a Loader be created in another AppDomain and called
        /// through a proxy.
        /// </summary>
        private class Loader : MarshalByRefObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override object InitializeLifetimeService()
            {
                // A null lease keeps the cross-domain proxy alive for as long as the domain
                // exists.
                return null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void LoadAssembly(string path)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public object ExecuteStaticMethod(string typeName, string methodName, params object[] parameters)
            {
                return null;
            }

            private System.Reflection.Assembly _assembly;
        }

        /// <summary>
        /// Carries the inputs in and the result or error out for a render run through a single
        /// object argument; ExceptionFromThread holds the error so it can be read after the thread
        /// ends.
        /// </summary>
        private sealed class ImageRenderContext
        {
            public Property[] additionalProperties;
            public string fn;
            public int datatypecode;
            public int dataformatcode;
            public string publicdata;
            public int height;
            public int width;
            public int dpi;
            public string imagetype;
            public int regioncode;
            public int languagecode;
            public string imagestring;
            public Exception ExceptionFromThread;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void RenderImage(object arg)
            {
            }
        }
    }
}
