/*
 * Names four ways a string value can be classified: as a GUID, an executable, empty, or a ProgID.
 */
namespace NOAHClientProxy
{
	internal enum GUIDTestResult
	{
		IsGUID,
		IsEXE,
		IsEmpty,
		IsProgID
	}
}
