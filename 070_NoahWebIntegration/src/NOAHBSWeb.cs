using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
namespace NoahWebIntegration
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public partial class NOAHBSWeb : INoahBusinessIntegrationWebInterface
    {
        /// <summary>
        /// All requests share this one data layer through the singleton instance.
        /// </summary>
        private NOAHBSIntegServerDBCore.NoahBSIntegServerDblayer noahBSIntegServerDblayer;
        private delBesQuery besQueryHandler;
        private delHaltTransmitter haltTransmitterHandler;
        private delCancelJob cancelJobHandler;
        private delResendJob resendJobHandler;
        private delStatusJob statusJobHandler;
        private NewPatientDataReceived patientDataImportedHandler;

        /// <summary>
        /// These event accessors are empty, so subscribers are never stored in the matching handler
        /// fields and no event is ever raised through them.
        /// </summary>
        public event delBesQuery doBesQuery
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event delHaltTransmitter doHaltTransmitter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event delCancelJob doCancelJob
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event delResendJob doResendJob
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event delStatusJob doStatusJob
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event NewPatientDataReceived PatientDataImported
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PatientUpdate(string oldBackEndSystemPatientId, string backEndSystemPatientId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportConfigurationSettings(NOAHBSIntegServerDBCore.ConfigurationType cfgType, string data)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportPatients(string NoahLocation, string BusinessSystemUser, string data)
        {
            // Returns at once, so imported patient data is neither stored nor handed to
            // PatientDataImported subscribers.
            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPatientImport(object obj, PatientDataReceivedArg patientDataReceivedArg)
        {
            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string DoQuery(string businesssystemuser, string data)
        {
            // The query result is null, so clients must handle a missing response string.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HaltTransmitter(bool bHalt)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CancelJob(string jobid)
        {
            // Reports success for any job id, including ones that do not exist.
            return true;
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
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JobStatus[] Status(string jobid)
        {
            // Returns null, not an empty array, so callers must check for null before enumerating.
            return null;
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
