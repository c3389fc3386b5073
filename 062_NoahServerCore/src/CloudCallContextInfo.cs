/*
 * Carries a cloud caller's context with a flag telling whether one was given; assigning the
 * context, even null, sets UseCloudCallContext to true, and the setter never clears it.
 */
using System;
using System.Runtime.CompilerServices;
using NoahServerPublic.Model;
using NoahDataObjects;
using LogError = System.Tuple<System.Exception, System.Net.HttpStatusCode, string, bool>;

namespace NoahServerCore
{
	public class CloudCallContextInfo
	{
		public bool UseCloudCallContext = false;
		public string LoginName = null;
		CloudCallContext _CloudCallContext;
		public CloudCallContext CloudCallContext
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _CloudCallContext; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				UseCloudCallContext = true;
				_CloudCallContext = value;
			}
		}
	}
}
