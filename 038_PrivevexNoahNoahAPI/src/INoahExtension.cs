/*
 * Declares a two-method contract for extensions that can be started and stopped.
 */
using System.Runtime.Versioning;


namespace Privevex.Noah.NoahAPI
{
	public interface INoahExtension
	{
		void Start();

		void Stop();
	}
}
