using System;
using System.ComponentModel;
using Privevex.Noah.BusinessAPI;

namespace UserManager.ViewModel
{
    /// <summary>
    /// Behind ChangePasswordWindow: a user changes the own password after giving the old one.
    /// </summary>
    public class ChangePasswordWindowViewModel : INotifyPropertyChanged
    {
        private readonly UserManager _userManager;
        private readonly int _userID;
        private string _errorMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        public ChangePasswordWindowViewModel(BusinessAPI businessAPI, int userID)
        {
            _userManager = new UserManager(businessAPI);
            _userID = userID;
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ErrorMessage"));
                }
            }
        }

        /// <summary>
        /// Stores the new password when the old one is right, the two new ones match and, where the
        /// login settings force it, the new one is strong.
        /// </summary>
        public bool ChangePassword(string oldPassword, string newPassword, string confirmPassword)
        {
            User user = _userManager.GetUser(_userID);
            User checkedUser;
            if (user == null || !_userManager.ValidateUser(user.UserName, oldPassword, out checkedUser))
            {
                ErrorMessage = "The old password is not correct.";
                return false;
            }
            if (newPassword != confirmPassword)
            {
                ErrorMessage = "The new passwords do not match.";
                return false;
            }
            if (_userManager.GetLoginSystemInf().ForceStrongPassword && !_userManager.IsPasswordStrong(newPassword))
            {
                ErrorMessage = "The new password must have at least 8 characters, with upper- and lower-case letters and a digit.";
                return false;
            }
            user.Password = newPassword;
            user.LastChangedPswd = DateTime.Now;
            _userManager.PutUser(user);
            ErrorMessage = null;
            return true;
        }
    }
}
