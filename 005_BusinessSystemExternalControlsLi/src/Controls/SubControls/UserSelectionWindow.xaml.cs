/*
 * Dialog for picking a DashboardUser. The constructor copies the given users into an observable
 * list and may preselect one. OK or a double-click ends the dialog with a true result, and the
 * caller then reads AssigneeID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BusinessSystemExternalControlsLibrary.Controls.SubControls
{
    /// <summary>
    /// Interaction logic for UserSelectionWindow.xaml
    /// </summary>
    public partial class UserSelectionWindow : Window, INotifyPropertyChanged
    {
        private System.Collections.ObjectModel.ObservableCollection<DashboardUser> _users;
        private DashboardUser _selectedUser;
        private ICommand _okCommand;

        public UserSelectionWindow(IEnumerable<DashboardUser> users,int? assigneeID)
        {
            InitializeComponent();
            _users=new System.Collections.ObjectModel.ObservableCollection<DashboardUser>();
            // The window is its own DataContext, so XAML binds straight to Users, SelectedUser and
            // OkCommand.
            DataContext = this;
            foreach (DashboardUser u in users)
            {
                _users.Add(u);
            }

            // The loop has no break, so if several users share the ID, the last one is selected.
            // With no match, SelectedUser stays null.
            if (assigneeID != null)
            {
                foreach (DashboardUser u in Users)
                {
                    if (u.ID == assigneeID.Value)
                    {
                        SelectedUser = u;
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<DashboardUser> Users
        {
            get { return _users; }
            set
            {
                // Reference check: assigning the same instance raises no PropertyChanged.
                if (value == _users) return;
                _users = value;
                OnPropertyChanged("Users");
            }
        }

        public DashboardUser SelectedUser
        {
            get { return _selectedUser; }
            set
            {
                if (value == _selectedUser) return;
                _selectedUser = value;
                OnPropertyChanged("SelectedUser");
            }
        }

        public int? AssigneeID
        {
            // Null when nothing is selected, else the selected user's ID.
            get { return SelectedUser == null ? (int?) null : (int?) SelectedUser.ID; }
        }

        public ICommand OkCommand
        {
            // Built on first access and then reused.
            get { return _okCommand ?? (_okCommand = new DelegateCommand<object>(OnOkCommand, false)); }
        }
        private void OnOkCommand(object sender)
        {
            try
            {
                // Setting DialogResult throws InvalidOperationException unless the window was
                // opened with ShowDialog. The exception is logged and rethrown.
                DialogResult = true;
                Close();
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("UserSelectionWindow.OnOkCommand: {0}", e);
                throw;
            }
        }

        /// <summary>
        /// A double-click confirms the current selection the same way as OK.
        /// </summary>
        private void Button_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OnOkCommand(sender);
        }


    }

    /// <summary>
    /// Plain data item. ID is matched against assigneeID for preselection.
    /// </summary>
    public class DashboardUser
    {
        public int ID { get; set; }
        public string Fullname { get; set; }
    }

}
