using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using NoahServerPublic.Model;

namespace NoahServerCloudProvisioning
{
    /// <summary>
    /// The cloud's record of this server (its remote host): id and key, name, location, e-mail and
    /// the alias names clients reach it by.
    /// </summary>
    public class RemoteHost
    {
        public string Id { get; set; }
        public string Key { get; set; }
        public string HostName { get; set; }
        public string Email { get; set; }
        public GeoLocation Location { get; set; }
        public List<string> Aliases { get; set; } = new List<string>();
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string OSVersion { get; set; }
    }

    /// <summary>
    /// REST client of the cloud provisioning service (JSON over HTTP at the base address). The
    /// subscription key admits the call, the consumer key names the customer whose remote host is
    /// meant; the remote host is the one named by the last GetOrCreateRemoteHostById.
    /// </summary>
    public class ProvisioningClient
    {
        private readonly HttpClient http;
        private string hostId = "current";

        public ProvisioningClient(string baseAddress, string subscriptionKey, string consumerSubscriptionKey)
        {
            http = new HttpClient { BaseAddress = new Uri(baseAddress) };
            http.DefaultRequestHeaders.Add("Subscription-Key", subscriptionKey ?? "");
            http.DefaultRequestHeaders.Add("Consumer-Subscription-Key", consumerSubscriptionKey ?? "");
        }

        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string OSVersion { get; set; }
        // The location sent along when the host's information is updated without one.
        public NoahDataObjects.GeoLocation RemoteHostInfo { get; set; }

        // The id of the remote host and the key that proves it, as the cloud expects them.
        public static RemoteHost CreateRemoteHostIdAndKey(Guid id)
        {
            return new RemoteHost { Id = id.ToString(), Key = Convert.ToBase64String(id.ToByteArray()) };
        }

        public RemoteHost GetOrCreateRemoteHostById(RemoteHost idAndKey)
        {
            var host = Send<RemoteHost>(HttpMethod.Put, "remotehosts/" + idAndKey.Id, idAndKey);
            hostId = host.Id;
            return host;
        }

        public RemoteHost UpdateRemoteHostInfo(string hostName, GeoLocation location, string email)
        {
            var info = RemoteHostInfo;
            location = location ?? (info == null ? null : new GeoLocation { CloudLocation = info.CloudLocation, Longitude = info.Longitude, Latitude = info.Latitude, AcquiredTimeUtc = info.AcquiredTimeUtc, Accuracy = info.Accuracy });
            return Send<RemoteHost>(new HttpMethod("PATCH"), "remotehosts/" + hostId,
                new RemoteHost { Id = hostId, HostName = hostName, Location = location, Email = email, AppName = AppName, AppVersion = AppVersion, OSVersion = OSVersion });
        }

        // Adds the alias (or removes it); the host as the cloud then holds it.
        public RemoteHost UpdateRemoteHostAlias(string alias, bool add = true)
        {
            return Send<RemoteHost>(add ? HttpMethod.Put : HttpMethod.Delete, "remotehosts/" + hostId + "/aliases/" + Uri.EscapeDataString(alias), null);
        }

        // Whether this host may take the alias (no other host holds it).
        public bool IsRemoteHostAliasAvailable(string alias)
        {
            return Send<bool>(HttpMethod.Get, "remotehosts/" + hostId + "/aliases/" + Uri.EscapeDataString(alias) + "/available", null);
        }

        // Takes over the names an ownership key holds; the host's aliases afterwards.
        public IEnumerable<string> UpdateRemoteHostAliases(string ownershipKey)
        {
            return Send<List<string>>(HttpMethod.Post, "remotehosts/" + hostId + "/aliases/claim", ownershipKey);
        }

        private T Send<T>(HttpMethod method, string path, object body)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            using (var response = http.SendAsync(request).GetAwaiter().GetResult())
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
        }
    }
}
