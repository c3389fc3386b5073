/*
 * Holds whether a backup reminder is on and how many days apart backups fall.
 */
namespace NoahDatabaseCommon
{
	public interface IBackUpReminder
    {
        bool Enabled { get; set; }
        int NoOfDaysBetweenBackUp { get; set; }
    }
}
