/*
 * Carries a client's comments as raw bytes tagged with an integer format.
 */
namespace NoahDatabaseCommon
{
	public interface IClientCommentsMigrate
	{
        int ClientID { get; set; }
        int Format { get; set; }
        byte[] Comments { get; set; }
	}
}
