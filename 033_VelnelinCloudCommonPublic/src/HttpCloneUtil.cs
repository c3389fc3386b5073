namespace Velnelin.Cloud.Common.Public
{
    using System.Net.Http;
    using System.Reflection;
    using System.Threading.Tasks;

    public static class HttpCloneUtil
    {
        /// <summary>
        /// This method will copy the contents and URIs in the HttpRequestMessage.
        /// Note that operation cannot be performed on the HttpRequestMessage, if the message is sent.
        /// </summary>
        /// <param name="request">HttpRequestMessage</param>
        /// <returns>Cloned Request</returns>
        public static async Task<HttpRequestMessage> CloneAsync( this HttpRequestMessage request )
        {
            if( request == null )
            {
                return default;
            }

            // cannot do anything if the message is already sent
            request.IsAlreadySent();

            // automatically clone the request, you just need an object
            var requestClone = new HttpRequestMessage
            {
                Content = await request.Content.CloneAsync().ConfigureAwait(false),
                Method = request.Method,
                RequestUri = request.RequestUri
            };

            // Copy all headers
            foreach (var kvp in request.Headers)
            {
                // Headers are copied with Add, which validates them, while other code adds some
                // headers with TryAddWithoutValidation.
                requestClone.Headers.Add(kvp.Key, kvp.Value);
            }

            // Copy all options content
            foreach (var kVp in request.Properties)
            {
                // Properties are copied by reference; the clone shares the same objects.
                requestClone.Properties.Add(kVp.Key, kVp.Value);
            }

            return requestClone;
        }

        /// <summary>
        /// Copies the incoming <see cref="HttpContent"/> content and records it in new Object.
        /// </summary>
        /// <param name="content">HttpContent object that needs to be cloned</param>
        /// <returns>Cloned HttpContent Object</returns>
        public static async Task<HttpContent> CloneAsync( this HttpContent content )
        {
            if( content == null )
            {
                return default;
            }

            // Copy all content and, for safety, 
            // Dispose is not called on the returned value
            var stream = new System.IO.MemoryStream();
            await content.CopyToAsync(stream).ConfigureAwait(false);
            // The position is reset to zero so the clone reads from the start of the copied body.
            stream.Position = 0;
            var clone = new StreamContent(stream);

            // Copy all headers
            foreach (var header in content.Headers)
            {
                clone.Headers.Add(header.Key, header.Value);
            }

            return clone;
        }

        /// <summary>
        /// Confirms if the requests is already processed.
        /// </summary>
        /// <param name="request">HttpRequestMessage</param>
        /// <returns>True if it is processed, else False</returns>
        static bool IsAlreadySent( this HttpRequestMessage request )
        {
            if( request == null )
            {
                return false;
            }

            // This reads the private _sendStatus field by reflection. Where the runtime has no
            // such field, the method returns false.
            var fields = request.GetType().GetField("_sendStatus", BindingFlags.NonPublic | BindingFlags.Instance);

            if (fields != null)
            {
                var sendStatus = (int)fields.GetValue(request);
                return sendStatus != 0;
            }

            return default;
        }
    }
}
