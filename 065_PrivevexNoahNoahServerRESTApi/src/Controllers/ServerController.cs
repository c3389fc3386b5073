/*
 * Serves server-wide operations under api/server: the root certificate, start-up and licence
 * state, server locking, client connect, disconnect and ping, global objects, and pass-through
 * handling of serialized data objects. PutConnect builds a ClientData for a connection guid,
 * starts a background thread on EventThread for it, registers it, and attaches a ConnectionTimer.
 * After that, Notify, reached through the ClientData's NotifyEvent, enqueues events under a lock
 * on the queue and sets PostEvent. EventThread drains that queue and passes each event to
 * NoahSignalREventsManager.SendThroughSignalR. The handle and data-access actions share one shape:
 * they deserialize the body string with ObjectSerializer, hand the object to a manager, and
 * serialize what comes back.
 */
using AutoMapper;
using Privevex.Noah.NoahServerRESTApi.Exceptions;
using Privevex.Noah.NoahServerRESTApi.Model;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Responses;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Web.Http;
using System.Web.Http.Description;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Privevex.Noah.NoahServerRESTApi.Helpers;


namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
    /// <summary>
    /// Every route below is relative to this prefix, for example GET api/server/version for
    /// GetServerVersion.
    /// </summary>
    [RoutePrefix("api/server")]
    [NoahMobileExceptionFilter]
    [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
    public class ServerController : BaseController
    {
        private string rootCertFilename;
        private string folderPath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("root-certificate-public-key")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetRootCertificatePublicKey()
        {
            // The server's root certificate, as the service installs it (friendly name RootCA).
            using (var store = new X509Store(StoreName.AuthRoot, StoreLocation.LocalMachine))
            {
                // The LocalMachine AuthRoot store is opened read-only, and the using block closes
                // it on every return path.
                store.Open(OpenFlags.ReadOnly);
                // The friendly name is compared with ==, which is exact and case-sensitive. If
                // several certificates carry the name, FirstOrDefault returns the first one the
                // store lists.
                X509Certificate2 root = store.Certificates.Cast<X509Certificate2>().FirstOrDefault(c => c.FriendlyName == "RootCA");
                if (root == null)
                {
                    // When no certificate matches, the reply is a 404 with no body rather than an
                    // empty string.
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // Exporting as X509ContentType.Cert writes only the public certificate in DER
                // form, which is then Base64-encoded for the string reply.
                return Request.CreateResponse(HttpStatusCode.OK, Convert.ToBase64String(root.Export(X509ContentType.Cert)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("initialized-state")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetInitializedState()
        {
            // The static InitializedState is read without an instance and is sent as its ToString
            // text.
            return Request.CreateResponse(HttpStatusCode.OK, NoahServerCore.ServerManager.InitializedState.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("startup-result")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetStartupResult()
        {
            NoahServerLib.CResult result;
            NoahServerCore.ServerManager.Instance().GetStartupResult(out result);
            // GetStartupResult fills the CResult through its out parameter, and only the text of
            // its ErrorType is returned to the caller.
            return Request.CreateResponse(HttpStatusCode.OK, result.ErrorType.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("license-info")]
        [ResponseType(typeof(LicenseInfo))]
        public HttpResponseMessage GetLicenseInfo()
        {
            NoahDataObjects.LicenseInfo licenseInfo;
            // The licence info arrives through an out parameter and is mapped to the REST
            // LicenseInfo before it is sent.
            Connection.LicensenManager.GetLicenseInfo(out licenseInfo);
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<LicenseInfo>(licenseInfo));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("obtain-license")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PostObtainLicense()
        {
            // The reply is true once ObtainLicense returns without throwing; nothing from the call
            // is passed back.
            Connection.LicensenManager.ObtainLicense();
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("locked")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PostLocked(bool locked, [FromBody]string lockReason)
        {
            // The locked query flag picks the call. POST api/server/locked?locked=true locks the
            // server with the body text as the reason. locked=false calls UnlockServer and ignores
            // the body.
            bool result = locked ? Connection.NoahServerSideManager.LockServer(lockReason) : Connection.NoahServerSideManager.UnlockServer();
            return Request.CreateResponse(HttpStatusCode.OK, result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("locked")]
        [ResponseType(typeof(GetServerLockResponse))]
        public HttpResponseMessage GetIsServerLocked()
        {
            string message;
            // The lock message comes back through the out parameter and is sent next to the flag
            // in GetServerLockResponse.
            bool locked = Connection.NoahServerSideManager.IsServerLocked(out message);
            return Request.CreateResponse(HttpStatusCode.OK, new GetServerLockResponse { Locked = locked, Message = message });
        }

        /// <summary>
        /// Only PutConnect calls this method. Null and empty strings are treated alike, and any
        /// other string is kept verbatim without a check on its form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetVersion(string clientVersion)
        {
            // A client that gives no version is taken to be of the server's own version.
            return string.IsNullOrEmpty(clientVersion) ? NoahServerPublic.NoahServerVersion.Versions : clientVersion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("connect")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutConnect(string clientIP, string computerName, int userId, string userName, bool enableUserLimit, int remoteProcessId, Guid connectionGuid, string clientVersion)
        {
            // A client connecting again under the same guid starts over.
            NoahServerCS.NoahServerCS.ConnectionManager.RemoveConnection(connectionGuid);

            ClientData clientData = new ClientData();
            clientData.ConnectionGUID = connectionGuid;
            // Every field of the new ClientData comes from the query string, except the address.
            // When clientIP is null or empty, the address falls back to GetClientIP.
            clientData.IPAddress = string.IsNullOrEmpty(clientIP) ? GetClientIP() : clientIP;
            clientData.ComputerName = computerName;
            clientData.UserID = userId;
            clientData.UserName = userName;
            clientData.EnableUserLimit = enableUserLimit;
            clientData.RemoteProcessID = remoteProcessId;
            // An absent client version becomes the server's own version text.
            clientData.ClientVersion = GetVersion(clientVersion);

            // the connection's event queue and the thread that hands its events on
            clientData.EventQueue = new Queue<NoahServerLib.NotifyEventArgs>();
            // The events start unsignalled. ExitEventThread and PostEvent are the two handles
            // EventThread waits on.
            clientData.ExitEventThread = new AutoResetEvent(false);
            clientData.PostEvent = new AutoResetEvent(false);
            clientData.DisconnectEvent = new AutoResetEvent(false);
            // NotifyEvent routes server notifications into Notify, which casts the client back to
            // ClientData and queues the event.
            clientData.NotifyEvent = (noahClient, args) => Notify(args, noahClient);
            // As a background thread it does not keep the process running. It is started before
            // AddConnection, so it is already waiting when the connection can first receive
            // events.
            clientData.EventThread = new Thread(() => EventThread(clientData)) { IsBackground = true, Name = "REST client events " + connectionGuid };
            clientData.EventThread.Start();

            NoahServerCS.NoahServerCS.ConnectionManager.AddConnection(clientData);
            // Status becomes Connected only after AddConnection has registered the client.
            clientData.Status = ClientStatusType.Connected;

            // a connection not used for three ping times is let go
            var timer = new ConnectionTimer(clientData, 3 * clientData.Stub.ServerDataManager.GetClientRemotingCnf().PingTime);
            // The timer's own connectionTimer_Elapsed handles its Elapsed event. The interval is
            // three ping times: a PingTime of 30 gives 90 in the same unit. The PingTime is read
            // from the Stub after AddConnection.
            timer.Elapsed += timer.connectionTimer_Elapsed;
            clientData.ConnectionTimer = timer;
            timer.Start();

            HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK, true);
            // A token built from connectionGuid goes back to the caller in a TokenKey response
            // header.
            response.Headers.Add("TokenKey", HTTPHeaders.TokenCreate(connectionGuid));
            return response;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("disconnect")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutDisconnect()
        {
            ClientData clientData = Client;
            // The status is set to Disconnected before the connection is removed. The token
            // information tied to this request is then dropped through TokenInfRemove.
            clientData.Status = ClientStatusType.Disconnected;
            NoahServerCS.NoahServerCS.ConnectionManager.RemoveConnection(clientData.ConnectionGUID);
            HTTPHeaders.TokenInfRemove(Request);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventThread(ClientData clientData)
        {
            // Waits for queued events (PostEvent) until the client goes (ExitEventThread), and hands each
            // event to the client through the server's event hub, in order.
            Queue<NoahServerLib.NotifyEventArgs> queue = clientData.EventQueue;
            // ExitEventThread sits at index 0. WaitAny returns the lowest index among signalled
            // handles, so the outer loop ends on exit even if PostEvent is also set.
            WaitHandle[] waitHandles = new WaitHandle[] { clientData.ExitEventThread, clientData.PostEvent };
            while (WaitHandle.WaitAny(waitHandles) != 0)
            {
                // The inner loop drains the whole queue on each wake-up, because an AutoResetEvent
                // set several times before a wait releases only once. For example, three Notify
                // calls in a burst give one wake-up and three sends.
                while (true)
                {
                    NoahServerLib.NotifyEventArgs args;
                    // The lock is held only for the count check and the Dequeue, so Notify can
                    // keep enqueuing while a send is running.
                    lock (queue)
                    {
                        if (queue.Count == 0)
                        {
                            break;
                        }
                        args = queue.Dequeue();
                    }
                    // A failed send is logged and skipped, so one event that cannot be sent
                    // neither stops the thread nor holds back the events behind it.
                    try
                    {
                        OwinScopedSelfHost.NoahSignalREventsManager.Instance.SendThroughSignalR(new NoahServerPublic.Managers.CProcessingHandler<NoahServerLib.NotifyEventArgs>(args), "BroadcastEventHub", clientData.ConnectionGUID);
                    }
                    catch (Exception e)
                    {
                        log4net.l.log.Error("Event for REST client " + clientData.ConnectionGUID + " not sent", e);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Notify(NoahServerLib.NotifyEventArgs args, NoahServerLib.INoahClient noahClient)
        {
            // The event is queued for the client's event thread.
            ClientData clientData = (ClientData)noahClient;
            Queue<NoahServerLib.NotifyEventArgs> queue = clientData.EventQueue;
            // An event for a client that is disposing, or that has no queue, is dropped without
            // being queued.
            if (clientData.Disposing || queue == null)
            {
                return;
            }
            // Notify and EventThread take the same lock on the queue, so an Enqueue never overlaps
            // a Dequeue.
            lock (queue)
            {
                queue.Enqueue(args);
            }
            // PostEvent is set after the enqueue, so when EventThread wakes, the event is already
            // in the queue.
            clientData.PostEvent.Set();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("version")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.ServerVersion))]
        public HttpResponseMessage GetServerVersion()
        {
            // The version object from ServerDataManager is mapped to the REST ServerVersion.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.ServerVersion>(Connection.ServerDataManager.GetServerVersion()));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("ping")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutPing(Guid connectionGuid)
        {
            ClientData clientData = Client;
            // LastPing is stamped in local time on every ping, whatever guid the caller sends.
            clientData.LastPing = DateTime.Now;
            // The reply compares the query guid with the Client's own guid. A ping with a stale
            // guid still updates LastPing but answers false.
            return Request.CreateResponse(HttpStatusCode.OK, clientData.ConnectionGUID == connectionGuid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("properties")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.ServerProperties))]
        public HttpResponseMessage GetServerProperties()
        {
            // The server properties from ServerDataManager are mapped to the REST
            // ServerProperties.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.ServerProperties>(Connection.ServerDataManager.GetServerProperties()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("handle-noah-engine-data-object")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage HandleNoahEngineDataObject([FromBody] string noahEngineDataObject)
        {
            object dataObject = ObjectSerializer.StringToObject(noahEngineDataObject);
            // The object is passed by ref, so the reply serializes whatever dataObject holds after
            // the manager returns.
            Connection.NoahEngineDataManager.HandleNoahEngineDataObject(ref dataObject);
            return Request.CreateResponse(HttpStatusCode.OK, ObjectSerializer.ObjectToString(dataObject));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("handle-noah-data-object-wrapper")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage HandleNoahDataObjectWrapper([FromBody] string noahDataObjectWrapper, Guid? connectionGuid)
        {
            object wrapper = ObjectSerializer.StringToObject(noahDataObjectWrapper);
            // The wrapper goes to NoahServerSideManager by ref, and its state after the call is
            // serialized back to the caller.
            Connection.NoahServerSideManager.HandleNoahDataObjectWrapper(ref wrapper);
            return Request.CreateResponse(HttpStatusCode.OK, ObjectSerializer.ObjectToString(wrapper));
        }

        /// <summary>
        /// The wrapper string arrives in the body, as in the wrapper action above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("handle-noah-data-object-wrapper-in-db")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage HandleNoahDataObjectWrapperInDb([FromBody] string noahDataObjectWrapper, Guid? connectionGuid)
        {
            object wrapper = ObjectSerializer.StringToObject(noahDataObjectWrapper);
            // This differs from HandleNoahDataObjectWrapper only in the manager it calls: the
            // wrapper goes to NoahDataManager rather than NoahServerSideManager.
            Connection.NoahDataManager.HandleNoahDataObjectWrapper(ref wrapper);
            return Request.CreateResponse(HttpStatusCode.OK, ObjectSerializer.ObjectToString(wrapper));
        }


        /// <summary>
        /// This action and the three after it each map one GlobalObjectsManager collection to a
        /// list of its REST counterpart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("action-categories")]
        [ResponseType(typeof(List<ActionCategory>))]
        public HttpResponseMessage GetActionCategories()
        {
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<ActionCategory>>(Connection.GlobalObjectsManager.ActionCategories));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("module-categories")]
        [ResponseType(typeof(List<ModuleCategory>))]
        public HttpResponseMessage GetModuleCategories()
        {
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<ModuleCategory>>(Connection.GlobalObjectsManager.ModuleCategories));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("protocols")]
        [ResponseType(typeof(List<Protocol>))]
        public HttpResponseMessage GetProtocols()
        {
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<Protocol>>(Connection.GlobalObjectsManager.Protocols));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("data-types")]
        [ResponseType(typeof(List<DataType>))]
        public HttpResponseMessage GetDataTypes()
        {
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<DataType>>(Connection.GlobalObjectsManager.DataTypes));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("globob-version")]
        [ResponseType(typeof(int))]
        public HttpResponseMessage GetGlobobVersion()
        {
            // The global objects version is sent as a raw int with no mapping.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.GlobalObjectsManager.GlobobVersion);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("server-time")]
        [ResponseType(typeof(DateTime))]
        public HttpResponseMessage GetServerTime()
        {
            // The ServerTime from ServerDataManager is sent as a DateTime value.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.ServerDataManager.ServerTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("connected-clients/count")]
        [ResponseType(typeof(int))]
        public HttpResponseMessage GetConnectedClientsCount()
        {
            // The number of connected clients comes straight from NoahDataManager.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.GetNumberOfConnectedNoahClients());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("connected-clients")]
        [ResponseType(typeof(ConnectedClientInfo[]))]
        public HttpResponseMessage GetConnectedClientsInfo()
        {
            // The client infos from NoahServerSideManager are mapped to an array of REST
            // ConnectedClientInfo.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<ConnectedClientInfo[]>(Connection.NoahServerSideManager.GetConnectedClientInfos()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("update-global-objects-storage")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PostGlobalObjectsStorage([FromBody] string file)
        {
            // The body string is handed unchanged to PutNewStorage.
            Connection.GlobalObjectsManager.PutNewStorage(file);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("send-event-to-all")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage SendEventAllClients([FromUri] EventType eventType, string param4)
        {
            // The enum cast converts by numeric value, not by name, so a REST EventType reaches
            // the server as the NoahServerLib member with the same number.
            Connection.NotificationManager.ServerEventTrigger((NoahServerLib.EventType)eventType, param4);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("update-schema-validation-files")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutSchemaValidationFiles(string zipFile)
        {
            // zipFile has no FromBody, so it binds from the query string. It is decoded from
            // Base64 into the validation files handed to NoahDataManager.
            Connection.NoahDataManager.PutValidationFiles(FromBase64(zipFile));
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("database-interface-path")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetDatabaseInterfacePath()
        {
            // The ManagedDatabaseInterface value from the server settings is returned as it is
            // stored.
            return Request.CreateResponse(HttpStatusCode.OK, CoreUtil.ServerSettings.Instance.ManagedDatabaseInterface);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("dataaccessnologin")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage DataAccessNoLogin([FromBody] string obj)
        {
            // The body is deserialized, handed to DataAcessNoLogin, and whatever that call returns
            // is serialized as the reply.
            object dataObject = Connection.NoahDataManager.DataAcessNoLogin(ObjectSerializer.StringToObject(obj));
            return Request.CreateResponse(HttpStatusCode.OK, ObjectSerializer.ObjectToString(dataObject));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("restcommenabled")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage RESTCommEnabled()
        {
            // Answering at all tells the client that REST communication with the server works.
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }
    }
}
