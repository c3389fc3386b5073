/*
 * Receives the business system's calls as a single WCF service instance and passes each one to
 * whoever subscribed to its events. Patient imports, patient updates and configuration imports all
 * raise PatientDataImported with a PatientDataReceivedArg, and its WebInputEnum tells them apart.
 * Queries, transmitter halts, and job cancel, resend and status calls each go to a delegate of
 * their own. Patient imports are first stored in the inbox table, and the inbox row ID travels
 * with the event. Audiogram images are rendered by ImageCreator.dll, which is loaded into a
 * temporary application domain on a dedicated STA thread and unloaded after each request.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using static NoahWebIntegration.NOAHBSIntegHost;
namespace NoahWebIntegration
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public partial class NOAHBSWeb : INoahBusinessIntegrationWebInterface
    {
        /// <summary>
        /// Created with the service object; each ImportPatients call writes through it before
        /// raising the event.
        /// </summary>
        private NOAHBSIntegServerDBCore.NoahBSIntegServerDblayer noahBSIntegServerDblayer = new NOAHBSIntegServerDBCore.NoahBSIntegServerDblayer();
        /// <summary>
        /// Subscriber lists behind the events below; a null field means nobody subscribed, and each
        /// service method checks for that before invoking. With one service instance and WCF's
        /// default single concurrency, the calls reach them one at a time.
        /// </summary>
        private delBesQuery besQueryHandler;
        private delHaltTransmitter haltTransmitterHandler;
        private delCancelJob cancelJobHandler;
        private delResendJob resendJobHandler;
        private delStatusJob statusJobHandler;
        /// <summary>
        /// Three service methods share this one list: PatientUpdate, ImportConfigurationSettings
        /// and ImportPatients.
        /// </summary>
        private PatientDataReceived patientDataImportedHandler;

        /// <summary>
        /// The host subscribes once; every call of the business system is handed on through these.
        /// </summary>
        public event delBesQuery doBesQuery
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Several subscribers can be combined; DoQuery then returns only the last one's
                // string, because invoking a multicast delegate yields the result of the final
                // target.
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
            // Nothing is written to the inbox for updates; the arg carries the old and the new
            // back-end patient ID, and InboxId stays unset.
            OnPatientImport(this, new PatientDataReceivedArg { WebInputEnum = WebInputEnum.PatientUpdate, OldBesPid = oldBackEndSystemPatientId, BesPid = backEndSystemPatientId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportConfigurationSettings(NOAHBSIntegServerDBCore.ConfigurationType cfgType, string data)
        {
            // Configuration data uses the patient event too; subscribers tell it apart only by
            // WebInputEnum.ConfigurationImport and TypeOfConfiguration.
            OnPatientImport(this, new PatientDataReceivedArg { WebInputEnum = WebInputEnum.ConfigurationImport, TypeOfConfiguration = cfgType, Data = data });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportPatients(string NoahLocation, string BusinessSystemUser, string data)
        {
            // The data is kept in the inbox first (under the PATIENT inbox type), so nothing is lost
            // when the import fails; the subscriber marks the row done.
            int inboxId = noahBSIntegServerDblayer.PutINBOXData("PATIENT", 1, "PATIENTDATA", data);
            // If nobody has subscribed, the row simply stays in the inbox and the call still
            // returns normally.
            OnPatientImport(this, new PatientDataReceivedArg { WebInputEnum = WebInputEnum.PatientImport, NoahLocation = NoahLocation, BusinessSystemUser = BusinessSystemUser, Data = data, InboxId = inboxId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPatientImport(object obj, PatientDataReceivedArg patientDataReceivedArg)
        {
            // The null check turns an unsubscribed event into a silent no-op instead of a
            // NullReferenceException.
            if (patientDataImportedHandler != null)
            {
                // Subscribers run synchronously on the service call's thread, so an exception one
                // of them throws leaves the calling service method.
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
            // With no subscriber the halt request is dropped without any reply.
            if (haltTransmitterHandler != null)
            {
                haltTransmitterHandler(bHalt);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CancelJob(string jobid)
        {
            // The && short-circuits, so with no subscriber the job counts as not cancelled
            // (false); with several subscribers, only the last one's answer is returned.
            return cancelJobHandler != null && cancelJobHandler(jobid);
        }

        /// <summary>
        /// For example, if Utility.NoahWELVOLIAConformanceLevel were 2, a request for 3 would get 2
        /// and a request for 1 would get 1; a negative request comes back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int RequestWELVOLIAConformanceLevel(int requestlevel)
        {
            // The level granted: the one requested, up to the highest this Noah supports.
            return Math.Min(requestlevel, Utility.NoahWELVOLIAConformanceLevel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Resend(string jobid)
        {
            // Same rule as CancelJob: false when no subscriber takes the resend, and otherwise the
            // last subscriber's answer.
            return resendJobHandler != null && resendJobHandler(jobid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JobStatus[] Status(string jobid)
        {
            // Null, not an empty array, when nobody keeps jobs.
            return statusJobHandler == null ? null : statusJobHandler(jobid);
        }

        /// <summary>
        /// One logger for the class, used by the debug line in GetImageOfData and by the render
        /// error.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(NOAHBSWeb));

        /// <summary>
        /// The image creator: ImageCreator.dll beside this assembly, whose static
        /// ImageCreator.ImageCreator.GetImageOfData takes the request's values (the additional properties
        /// as "name=value") and returns the image in base64.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetImageCreatorAssemblyPath()
        {
            // Assembly.Location is the path of this loaded assembly on disk, so the DLL is looked
            // up next to it and not in the working directory.
            return Path.Combine(Path.GetDirectoryName(typeof(NOAHBSWeb).Assembly.Location), "ImageCreator.dll");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string NullOrLength(string s)
        {
            // Only the length is logged; for example, a 1,234-character public data string is
            // logged as 1234, so the data itself does not appear in the log.
            return s == null ? "null" : s.Length.ToString();
        }

        /// <summary>
        /// An image (base64, of the type asked for) of the public data of an action; only audiograms
        /// (data type 1) have one, other data types get null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetImageOfData(int datatypecode, int dataformatcode, string publicdata, int height, int width, int dpi, string imagetype, int regioncode, int languagecode, Property[] additionalProperties)
        {
            // The message writes width before height, e.g. 400x300 for width 400 and height 300;
            // dpi, region and language are not logged.
            log.DebugFormat("GetImageOfData type {0} format {1} data {2} {3}x{4} {5}", datatypecode, dataformatcode, NullOrLength(publicdata), width, height, imagetype);
            // Any other datatypecode returns null without starting a thread or creating a domain.
            return datatypecode == 1 ? GetImageOfAudiogramData(datatypecode, dataformatcode, publicdata, height, width, dpi, imagetype, regioncode, languagecode, additionalProperties) : null;
        }

        /// <summary>
        /// The image creator renders on a thread of its own (single-threaded apartment), in an application
        /// domain of its own that is unloaded afterwards; null when it fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetImageOfAudiogramData(int datatypecode, int dataformatcode, string publicdata, int height, int width, int dpi, string imagetype, int regioncode, int languagecode, Property[] additionalProperties)
        {
            // RenderImage is an instance method, so all request values are placed on this context
            // object, and the results come back through the same object.
            ImageRenderContext context = new ImageRenderContext
            {
                fn = GetImageCreatorAssemblyPath(), datatypecode = datatypecode, dataformatcode = dataformatcode, publicdata = publicdata, height = height, width = width, dpi = dpi,
                imagetype = imagetype, regioncode = regioncode, languagecode = languagecode, additionalProperties = additionalProperties
            };
            Thread thread = new Thread(context.RenderImage);
            // SetApartmentState has to come before Start, because it throws once the thread is
            // running.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start(null);
            // Join blocks the service call, with no timeout, until rendering ends; imagestring and
            // ExceptionFromThread are read only afterwards, once the render thread has written
            // them.
            thread.Join();
            if (context.ExceptionFromThread != null)
            {
                // After a failure imagestring was never assigned, so the caller gets null rather
                // than the exception.
                log.Error("No image of the audiogram data", context.ExceptionFromThread);
            }
            return context.imagestring;
        }

        /// <summary>
        /// Created inside the new domain and used from outside through a proxy, so the assembly it
        /// loads stays in that domain and is unloaded with it.
        /// </summary>
        private class Loader : MarshalByRefObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override object InitializeLifetimeService()
            {
                // A null lease keeps the proxy from expiring during a long render; unloading the
                // domain ends it instead.
                return null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void LoadAssembly(string path)
            {
                // LoadFrom runs in the Loader's own domain, so the image creator assembly is
                // loaded there and not into the service's domain.
                _assembly = System.Reflection.Assembly.LoadFrom(path);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public object ExecuteStaticMethod(string typeName, string methodName, params object[] parameters)
            {
                // GetType with true throws when the type is missing. GetMethod by name alone
                // throws AmbiguousMatchException when the method is overloaded. The null target
                // works only because the method is static.
                return _assembly.GetType(typeName, true).GetMethod(methodName).Invoke(null, parameters);
            }

            private System.Reflection.Assembly _assembly;
        }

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
                // A fresh domain for each request, since an assembly can only be dropped by
                // unloading the whole domain that loaded it.
                AppDomain domain = AppDomain.CreateDomain("ImageCreator");
                try
                {
                    // The Loader is created in the new domain by assembly and type name; the
                    // unwrapped value is a proxy, so LoadAssembly and ExecuteStaticMethod run over
                    // there.
                    Loader loader = (Loader)domain.CreateInstanceAndUnwrap(typeof(Loader).Assembly.FullName, typeof(Loader).FullName);
                    loader.LoadAssembly(fn);
                    // Each property becomes one "name=value" string; for example, Name "Color"
                    // with Value "red" gives "Color=red". A null array becomes an empty one.
                    string[] properties = (additionalProperties ?? new Property[0]).Select(p => p.Name + "=" + p.Value).ToArray();
                    // Arguments are passed by position, so this order has to match the parameter
                    // list of the image creator's GetImageOfData.
                    imagestring = (string)loader.ExecuteStaticMethod("ImageCreator.ImageCreator", "GetImageOfData", datatypecode, dataformatcode, publicdata, height, width, dpi, imagetype, regioncode, languagecode, properties);
                }
                catch (Exception e)
                {
                    // The exception is stored instead of rethrown, because an unhandled exception
                    // on a thread ends the process; GetImageOfAudiogramData logs it after Join.
                    ExceptionFromThread = e;
                }
                finally
                {
                    // Runs on success and on failure alike, so no domain outlives its request.
                    AppDomain.Unload(domain);
                }
            }
        }
    }
}
