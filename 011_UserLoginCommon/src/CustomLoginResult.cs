/*
 * Plain data holder for a login outcome: an error flag and message, plus tenant, refresh token and
 * given name.
 */
using System;
using System.Security.Claims;
using System.IdentityModel.Claims;
using System.IdentityModel.Tokens;
using System.Net.Http;

namespace UserLoginCommon
{
	public class CustomLoginResult
	{
		public bool IsError { get; set; }
		public string Error { get; set; }
		/// <summary>
		/// Stays Guid.Empty until assigned, since Guid is a value type.
		/// </summary>
		public Guid TenantId { get; set; }
		public string RefreshToken { get; set; }
		public string GivenName { get; set; }
	}
}
