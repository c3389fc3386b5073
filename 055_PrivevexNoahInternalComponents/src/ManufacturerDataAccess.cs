using System.Linq;

namespace Privevex.Noah.InternalComponents
{
    /// <summary>
    /// Interface class for inserting and retrieving manufacturer data from a database.
    /// </summary>
    public interface IManufacturerDataAccess
    {
        /// <summary>
        /// Each entry is addressed by a manufacturer id paired with a key string, so the same key
        /// can hold separate data per manufacturer.
        /// </summary>
        void PutData(int ManufactureID, string Key, byte[] Configuration);
        byte[] GetData(int ManufactureID, string Key);
        void DeleteData(int ManufactureID, string Key);

        /// <summary>
        /// Gets the initials of the current user.
        /// </summary>
        /// <returns></returns>
        string GetCurrentUserInitials();
    }
    /// <summary>
    /// Data types for database access.
    /// </summary>
    public enum ManufacturerDataType
    {
        /// <summary>
        /// Explicit numbers keep each member's value fixed even if members are reordered or new
        /// ones are inserted.
        /// </summary>
        PrintConfiguration = 1,
        UserSignature = 2,
        AudiogramConfiguration = 3,
        TestSymbolsAssociations = 4,
        TestSymbolsConditions = 5,
        CorruptContralateralModuleIds = 6,
        JournalTemplate = 7,
        QuestionnaireConfiguration = 8,
        Password = 9,
    }
}
