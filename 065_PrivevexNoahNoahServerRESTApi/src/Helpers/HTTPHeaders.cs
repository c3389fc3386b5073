using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;

using NoahServerLib;
using Privevex.Noah.NoahServerRESTApi.Model;
using Privevex.Noah.Util;
using log4net;

namespace Privevex.Noah.NoahServerRESTApi.Helpers
{
  /// <summary>
  /// Having "Authentication Header" methods in separate file.
  /// Important: We can't use GetOperationContext() methods (of WCF) in a web 
  /// service/api, because the OperationContext is set to to null.
  /// Application can direct power to HTTPContext via "System.Web" assembly.
  /// </summary>
  public static class HTTPHeaders
  {
    /// <summary>
    /// Use special rest api logging to log REST api calls
    /// </summary>
    public static ILog LogRESTCall = LogManager.GetLogger("RESTApiCalls");

    static ulong RESTCalls = 0;

    /// <summary>
    /// Expiration time for login tokens
    /// </summary>
    public const int TokenTTLSecs = 240 * 60;

    /// <summary>
    /// Time since a token was issued or last refreshed before a refresh extends it.
    /// </summary>
    public const int TokenTTLRefreshSecs = TokenTTLSecs - 1440;

    /// <summary>
    /// Short expiration time for login tokens
    /// </summary>
    public const int TokenTTLShortSecs = 60 * 10;

    /// <summary>
    /// Short refresh expiration time
    /// </summary>
    public const int TokenTTLShortRefreshSecs = 0;

    /// <summary>
    /// Each token's expiration time; it was issued or last refreshed TokenTTLSecs before.
    /// </summary>
    static Dictionary<Guid, DateTime> TokenInf = new Dictionary<Guid, DateTime>();
    static Object TokenInfLock = new object();
    /// <summary>
    /// WebAPIConfiguration TokenKey property.
    /// </summary>
    public static String TokenKey { set; get; }

    /// <summary>
    /// Changes the Client/Server encryption/decryption key.
    /// </summary>
    /// <param name="key"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SetTokenKey(string key) { TokenKey = key; }


    #region GetClient Method
    /// <summary>
    /// Reads the connection guid from the encrypted token header.
    /// </summary>
    /// <param name="request">The http request headers.</param>
    /// <returns>Connection guid, or Guid.Empty if there is none.</returns>
    internal static Guid GetConnectionGUID(HttpRequestMessage request)
    {
      try
      {
        IEnumerable<String> headerValues = null;
        if (request != null && request.Headers.TryGetValues("TokenKey", out headerValues))
        {
          string token = headerValues.FirstOrDefault();
          if (!string.IsNullOrEmpty(token))
          {
            return ICM.StringToGUID(Privevex.Noah.Util.HelperMethods.Security.Decrypt(token, HTTPHeaders.bb));
          }
        }
      }
      catch (Exception)
      {
      }
      return Guid.Empty;
    }

    /// <summary>
    /// Called for every web api method call. This method authenticates using
    /// guid token, does token expiration authentication, and if connection has
    /// been cleared (SaveConnection is set to false, due to some error), it 
    /// will reset the connection automatically, to hopefully bypass issue if
    /// it was a system boot timing issue.
    /// </summary>
    /// <param name="request">The http request headers.</param>
    /// <param name="CheckAuthHeader">True if check authentication header.</param>
    /// <param name="GPDPFct">Used for RESTApi logging</param>
    /// <returns></returns>
    internal static ClientData GetClient(HttpRequestMessage request, bool CheckAuthHeader = true, string GPDPFct = null)
    {
      Guid connectionGUID = GetConnectionGUID(request);
      if (Privevex.Noah.NoahServerRESTApi.DataAccess.DataAccessNoahServer.RESTAPI)
      {
        // check authentication only.
        if (CheckAuthHeader && AuthenticateRequest(request, connectionGUID, GPDPFct) == false)
        {
          throw new System.UnauthorizedAccessException("Unable to authenticate request (Invalid guid token).");
        }
        return null;
      }

      ClientData retClientData = null;
      try
      {
        // make sure to allow login request only to have empty connection
        if (connectionGUID.Equals(System.Guid.Empty))
          return null; // this causes an 401 unauthenticated response

        // if there is a connectionguid, but no authentication header, return error 
        // indicating not authorized (let login through)
        if (CheckAuthHeader && AuthenticateRequest(request, connectionGUID, GPDPFct) == false)
        {
          throw new System.UnauthorizedAccessException("Unable to authenticate request (Invalid guid token).");
        }

        // make sure connection is there (might be create properly on login)
        if (NoahServerCS.NoahServerCS.ConnectionManager.FindConnection(connectionGUID) == null)
        {
          if (string.IsNullOrEmpty(GPDPFct))
          {
            HTTPHeaders.LogRESTCall.Debug("BYPASS GetClient  - CANNOT FIND CONNECTION for connectionGUID " + connectionGUID.ToString());
          }
          else
          {
            HTTPHeaders.LogRESTCall.Debug($"{GPDPFct} BYPASS GetClient  - CANNOT FIND CONNECTION for connectionGUID {connectionGUID.ToString()} - GPDP PATH CONTAINS NO CONNECTION");
          }
          return null;
        }

        if (NoahServerCS.NoahServerCS.ConnectionManager.SaveConnection(connectionGUID) == false)
        {
          // connection came back null because connection was explicitly closed.
          // If we are here, it means restapi client does not have guid token, so
          // it must be out of date, so re-login to be able to serve request.
          // Also reset connection for internal connection.
          NoahServerCS.NoahServerCS.ConnectionManager.ResetConnection(connectionGUID);
          NoahServerCS.NoahServerCS.ConnectionManager.SaveConnection(connectionGUID);
        }

        Model.ClientDataCollection clients = (Model.ClientDataCollection)NoahServerCS.NoahServerCS.ConnectionManager.Clients;
        // this should take lock internally
        retClientData = clients[connectionGUID];
        if (retClientData == null)
        {
          if (string.IsNullOrEmpty(GPDPFct))
          {
            HTTPHeaders.LogRESTCall.Debug("BYPASS GetClient  - CLIENT BYPASS - No Client for connectionGUID " + connectionGUID.ToString());
          }
          else
          {
            HTTPHeaders.LogRESTCall.Debug($"{GPDPFct} BYPASS GetClient  - CLIENT BYPASS - No Client for connectionGUID {connectionGUID.ToString()} - GPDP PATH CONTAINS NO CONNECTION");
          }
          return null;
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.ToString());
        NoahServerCS.NoahServerCS.ConnectionManager.RemoveStubConnection(connectionGUID);
        throw;
      }

      HTTPHeaders.RESTCallLog(request.RequestUri?.AbsolutePath, GPDPFct, retClientData.ConnectionGUID);

      try
      {
        // Keep Getting new records on Connection timer.
        // Only need to get the connection as the get action resets the timer.
        Object connection = NoahServerCS.NoahServerCS.ConnectionManager.FindConnection(retClientData.ConnectionGUID);
      }
      catch (Exception e)
      {
        throw e;
      }
      return retClientData;
    }

    /// <summary>
    /// Log REST API call if requested information.
    /// </summary>
    /// <param name="fct">Function being called.</param>
    /// <param name="GPDPFct">Named called function.</param>
    /// <param name="connectionGUID">Guid associated with call.</param>
    public static void RESTCallLog(string fct, string GPDPFct, Guid connectionGUID)
    {
      if (LogRESTCall.IsDebugEnabled)
      {
        string guid = connectionGUID.ToString();
        if (string.IsNullOrEmpty(GPDPFct))
        {
          HTTPHeaders.LogRESTCall.Debug($"{++HTTPHeaders.RESTCalls},{fct}:{guid}");
        }
        else
        {
          HTTPHeaders.LogRESTCall.Debug($"{++HTTPHeaders.RESTCalls},GPDP,{GPDPFct},NextEndpointFunction,{fct},ConnectionGUID,{guid}");
        }
      }
    }
    #endregion


    // The token key, made per process: only the process that issues a token reads it.
    private static String bb = Convert.ToBase64String(Guid.NewGuid().ToByteArray(), 0, 12);

    #region Authentication specific methods
    /// <summary>
    /// Checks that the token of the request is known and has not expired.
    /// </summary>
    /// <param name="request">Incoming HTTP message request</param>
    /// <param name="connectionGUID">Guid taken from the token</param>
    /// <param name="GPDPFct">Used for RESTApi logging</param>
    /// <returns>True if the request is authenticated</returns>
    private static bool AuthenticateRequest(HttpRequestMessage request, Guid connectionGUID, string GPDPFct)
    {
      DateTime expireTime;
      lock (TokenInfLock)
      {
        if (!TokenInf.TryGetValue(connectionGUID, out expireTime))
        {
          return false;
        }
      }

      if (expireTime < DateTime.Now)
      {
        TokenInfRemove(connectionGUID);
        HTTPHeaders.LogRESTCall.Debug($"{GPDPFct} Token expired for connectionGUID {connectionGUID.ToString()}");
        return false;
      }
      return true;
    }

    /// <summary>
    /// Adds or updates the expiration time of a token.
    /// </summary>
    /// <param name="guid">Token guid</param>
    /// <param name="ExpireTime">Expiration time</param>
    public static void TokenInfAdd(Guid guid, DateTime ExpireTime)
    {
      lock (TokenInfLock)
      {
        TokenInf[guid] = ExpireTime;
      }
    }

    /// <summary>
    /// Issues the token of a connection (api/server/connect sends it back in the TokenKey header).
    /// </summary>
    /// <param name="guid">Connection guid</param>
    /// <returns>The token the client sends in the TokenKey header</returns>
    public static string TokenCreate(Guid guid)
    {
      TokenInfAdd(guid, DateTime.Now.AddSeconds(TokenTTLSecs));
      return Privevex.Noah.Util.HelperMethods.Security.Encrypt(ICM.GUIDToString(guid), HTTPHeaders.bb);
    }

    /// <summary>
    /// Removes a token.
    /// </summary>
    /// <param name="guid">Token guid</param>
    public static void TokenInfRemove(Guid guid)
    {
      lock (TokenInfLock)
      {
        TokenInf.Remove(guid);
      }
    }

    /// <summary>
    /// Removes the token of a request.
    /// </summary>
    /// <param name="request">Incoming HTTP message request</param>
    public static void TokenInfRemove(HttpRequestMessage request)
    {
      TokenInfRemove(GetConnectionGUID(request));
    }

    #region RefreshToken Method
    /// <summary>
    /// Refreshes the expiration time of the token passed in the TokenKey header.
    /// </summary>
    /// <param name="request">Incoming HTTP message request</param>
    /// <returns>Refreshed token</returns>
    public static string TokenRefresh(HttpRequestMessage request)
    {
      try
      {
        IEnumerable<String> headerValues = null;
        request.Headers.TryGetValues("TokenKey", out headerValues);
        if (headerValues != null)
        {
          Guid tokenKeyGUID = ICM.StringToGUID(Privevex.Noah.Util.HelperMethods.Security.Decrypt(headerValues.FirstOrDefault(), HTTPHeaders.bb));

          lock (TokenInfLock)
          {
            if (TokenInf.ContainsKey(tokenKeyGUID))
            {
              DateTime ExpireTime = TokenInf[tokenKeyGUID];
              if (ExpireTime >= DateTime.Now)
              {
                // refresh if we need to
                if ((DateTime.Now - ExpireTime.AddSeconds(-TokenTTLSecs)).TotalSeconds > TokenTTLRefreshSecs)
                {
                  TokenInfAdd(tokenKeyGUID, DateTime.Now.AddSeconds(TokenTTLSecs));
                }
              }
            }
          }

          return "TokenExpire:" + headerValues.FirstOrDefault();
        }
        return null;
      }

      catch (Exception ex)
      {
        return null;
      }
    }
    #endregion
    #endregion
  }

  /// <summary>
  /// Creates login names and passwords for the noah site that provides discovery.
  /// </summary>
  [Serializable]
  public static class FakeRESTLoginName
  {
    /// <summary>
    /// Seed key for security hash computation
    /// </summary>
    private static string Key = "HASH_SEED_PLACEHOLDER";
    static System.Text.Encoding enc = System.Text.Encoding.UTF8;
        
    /// <summary>
    /// Create a new username / password for noah site that provides discovery.
    /// </summary>
    /// <param name="user">Output username</param>
    /// <param name="fakeRestPassword">OUtput password</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void NewUserAndPassword(out string user, out FakeRESTPassword fakeRestPassword)
    {
      Guid tokenGUID = Guid.NewGuid();
      fakeRestPassword = new FakeRESTPassword();
      user = ICM.GUIDToString(tokenGUID);
    }

    /// <summary>
    /// Compute Hash for Security
    /// </summary>
    /// <param name="s">String to hash</param>
    /// <returns>Byte array of hash</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static byte[] ComputeHash(string s)
    {
      return Encryption.ComputeHash (Key + s);
    }
  }

  /// <summary>
  /// Password generated for the noah site that provides discovery.
  /// </summary>
  [Serializable]
  public class FakeRESTPassword
  {
    byte[] password;

    /// <summary>
    /// Get computed password.
    /// </summary>
    public byte[] Password { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => password; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => password = value; }
  }

}//end
