/*
 * A static holder for the user name and password that AdminDialogue stores when OK is pressed; the
 * values last process-wide until overwritten.
 */
namespace NoahServerAdministration
{
    static class globalClass
    {
        private static string t_userInput;
        private static string t_passwordInput;

        public static string UserInput
        {
            get { return t_userInput; }
            set { t_userInput = value; }
        }

        public static string PasswordInput
        {
            get { return t_passwordInput; }
            set { t_passwordInput = value; }
        }
    }
}
