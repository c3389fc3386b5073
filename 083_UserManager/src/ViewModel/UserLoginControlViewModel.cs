using System.ComponentModel;
using log4net;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;

namespace UserManager.ViewModel
{
    /// <summary>
    /// Behind UserLoginWindow: checks the login name and password with the server, makes the user
    /// the client's current user and keeps the ID (-1 until a login succeeds) for the business
    /// system's Login callback.
    /// </summary>
    public class UserLoginControlViewModel : INotifyPropertyChanged
    {
        private readonly BusinessAPI _businessAPI;
        private readonly UserManager _userManager;
        private string _userName;
        private string _errorMessage;
        private bool _isWindowVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The business system hands in its settings, callback, application type and two flags as
        /// well; the login itself needs only the connection and the log.
        /// </summary>
        public UserLoginControlViewModel(BusinessAPI businessAPI, bool flag1, object businessSystemSettings, IBSCallBack bsCallback, NoahAppType appType, bool flag2, ILog log)
        {
            _businessAPI = businessAPI;
            _userManager = new UserManager(businessAPI, log);
            UserID = -1;
        }

        public int UserID { get; private set; }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged("UserName"); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; OnPropertyChanged("ErrorMessage"); }
        }

        /// <summary>
        /// True while a UserLoginWindow shows this view model.
        /// </summary>
        public bool IsWindowVisible
        {
            get { return _isWindowVisible; }
            set { _isWindowVisible = value; OnPropertyChanged("IsWindowVisible"); }
        }

        public bool Login(string password)
        {
            User user;
            if (!_userManager.ValidateUser(UserName, password, out user))
            {
                ErrorMessage = "The user name or password is not correct.";
                return false;
            }
            UserID = user.Id;
            _businessAPI.SetCurrentUserID(user.Id);
            ErrorMessage = null;
            return true;
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
