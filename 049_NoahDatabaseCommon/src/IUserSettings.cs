/*
 * Defines a three-valued Result and a settings interface that returns and accepts it for client
 * numbering and carries backup settings.
 */
namespace NoahDatabaseCommon
{
    /// <summary>
    /// Error sits at -1, apart from the 0 and 1 used for False and True.
    /// </summary>
    public enum Result
    {
        Error = -1,
        False = 0,
        True = 1
    }

    public interface IUserSettings
    {
        IBackUpReminder BackUpSettings { get; set; }

        Result IsClientNumbereringAutomatic(out IResultSet[] res);

        void UserRoleFromNoah3(int index, string role, bool IsAccessDB);
        void LoginSystemFromNoah3(int noOfLockoutAccount, int passwordExpirationDays, string data);

        bool ClientNumberFromNoah3(int[] num, string[] clientNo);

        void SetClientNumberingResultSet(IResultSet[] res);

        void ClientNumbering(Result res);
    }
}
