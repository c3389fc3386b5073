/*
 * Names outcome categories with implicit zero-based values.
 */
namespace NoahNetworkTool
{
	internal enum ExitCode
	{
		/// <summary>
		/// Reordering members renumbers them.
		/// </summary>
		Ok,
		PingError,
		NoahError,
		OptionError,
		InternalError
	}
}
