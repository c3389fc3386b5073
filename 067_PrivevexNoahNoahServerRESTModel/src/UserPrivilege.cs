/*
 * Holds a single privilege flag for a user, AppRegister.
 */
namespace Privevex.Noah.NoahServerRESTModel
{
    public class UserPrivilege
    {
        public bool AppRegister { get; set; }
    }
}
