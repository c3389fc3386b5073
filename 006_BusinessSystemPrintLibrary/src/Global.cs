using System.Windows;
using System.Windows.Media;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ExternalComponents;
using BusinessSystemPrintLibrary;
using UserManager;

namespace Privevex.Noah
{
    /// <summary>
    /// What the print windows share. BusinessApi is the API the last PrintCfgManager or
    /// CustomReportText was made with.
    /// </summary>
    internal static class Global
    {
        internal enum FUNCTIONS
        {
            ADMINISTRATION
        }

        internal enum PERMISSION
        {
            NONE,
            READ,
            UPDATE
        }

        internal static BusinessAPI.BusinessAPI BusinessApi;

        /// <summary>
        /// Administration: UPDATE for a user whose level holds the database administration right,
        /// READ for other users, NONE without a logged-in user.
        /// </summary>
        internal static PERMISSION GetSecurity(FUNCTIONS function)
        {
            UserRole role;
            if (BusinessApi == null || !new UserManager.UserManager(BusinessApi).SetCurrentUserUM(out role))
                return PERMISSION.NONE;
            return role.HasRight(UserRights.DBAdm) ? PERMISSION.UPDATE : PERMISSION.READ;
        }

        internal static string GenderToString(GenderEnum gender)
        {
            return gender == GenderEnum.Unknown ? string.Empty : gender.ToString();
        }

        /// <summary>
        /// The user's signature as the print configuration stores it (055 UserSignature, kept under
        /// the user's initials); null when there is none.
        /// </summary>
        internal static ImageSource GetUserSignature(int userID)
        {
            User user = BusinessApi == null ? null : new UserManager.UserManager(BusinessApi).GetUser(userID);
            return user == null ? null : new InternalComponents.UserSignature(new PrintManufacturerDataAccess(BusinessApi, user.Initials)).GetData();
        }
    }
}
