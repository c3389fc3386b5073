using System;
using NoahServerCore;
using Privevex.Noah.NoahServerRESTApi.Exceptions;
using Privevex.Noah.NoahServerRESTApi.Helpers;
using Privevex.Noah.NoahServerRESTApi.Model;

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
	/// <summary>
	/// The connection a request comes from: the client its token names, and the managers the
	/// server core gave that client.
	/// </summary>
	public partial class BaseController
	{
		private ClientData client;

		/// <summary>
		/// A request without the token of a connected client is refused (401).
		/// </summary>
		internal ClientData Client
		{
			get
			{
				if (client == null)
				{
					client = HTTPHeaders.GetClient(Request);
					if (client == null || client.Stub == null)
					{
						throw new ClientNotConnectedException();
					}
				}
				return client;
			}
		}

		internal NoahServerStub Connection
		{
			get { return Client.Stub; }
		}

		/// <summary>
		/// The call context the core's data calls carry: the client's, else the static one.
		/// </summary>
		internal object CallContext
		{
			get { return Client.CallContext ?? ClientData.StaticCallContext; }
		}

		// Bytes travel as base64 strings.
		internal static byte[] FromBase64(string text)
		{
			return text == null ? null : Convert.FromBase64String(text);
		}

		internal static string ToBase64(byte[] bytes)
		{
			return bytes == null ? null : Convert.ToBase64String(bytes);
		}
	}
}
