/*
 * Holds a user's name, username, ID as text, and a client numbering flag.
 */
namespace NoahDatabaseCommon
{
    public interface IResultSet
    {
        string Name { get; set; }
        string Username { get; set; }
        string UserID { get; set; }
        bool IsClientNumberingAutomatic { get; set; }
    }
}
