/*
 * Holds the editable comment text for the current patient and persists it through PatientManager.
 * LoadComments fetches the stored comment and sets the text without marking it dirty. User edits
 * through the Comments setter set IsDataUnSaved. The save command writes only while that flag is
 * set. SaveComments is the variant that asks the user first, for use before leaving the patient.
 * The collapse and expand actions resize the control through the shared ViewProperties.
 */
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Model;
using Privevex.Noah.BusinessAPI;
using PatientManagerServer;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using log4net;
using DelegateCommand = BusinessSystemExternalControlsLibrary.DelegateCommand<object>;

namespace BusinessSystemControlsLibrary.ViewModel
{
    public class CommentBoxControlViewModel : ViewModelBase
    {

        #region Fields

        private ICommand _savePatientCommentsCommand;
        private BusinessAPI _businessServer;
        private PatientManager _patientManager;
        private string _comments;
        private ViewProperties _viewProperties;
        /// <summary>
        /// True only while LoadComments is assigning Comments, so that the load does not count as
        /// an unsaved edit.
        /// </summary>
        private bool _isLoadedFirstTime;
        private bool _commentsVisible;

        #endregion

        #region Commands

        public ICommand SavePatientCommentsCommand
        {
            get
            {
                if (_savePatientCommentsCommand == null)
                {
                    _savePatientCommentsCommand = new DelegateCommand(OnSaveComments);
                }
                return _savePatientCommentsCommand;
            }
        }

        #endregion

        /// <summary>
        /// Set by any changed assignment to Comments outside a load. Cleared by a successful save,
        /// by a load, or when the user declines saving in SaveComments.
        /// </summary>
        public bool IsDataUnSaved { get; set; }

        public bool CommentsVisible
        {
            get
            {
                return _commentsVisible;
            }
            // Unlike the other setters, this one raises PropertyChanged even when the value is
            // unchanged.
            set
            {
                _commentsVisible = value;
                OnPropertyChanged("CommentsVisible");
            }
        }

        /// <summary>
        /// Property to represent an instance of ViewProperties.
        /// </summary>
        public ViewProperties ViewProperties
        {
            get { return _viewProperties; }
            set
            {
                if (_viewProperties != value)
                {
                    _viewProperties = value;
                    OnPropertyChanged("ViewProperties");
                }
            }
        }

        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    if (!_isLoadedFirstTime)
                    {
                        IsDataUnSaved = true;
                    }
                    // The flag is reset even when this assignment came from a load, so only the
                    // first change after LoadComments is ignored.
                    _isLoadedFirstTime = false;
                    OnPropertyChanged("Comments");
                }
            }
        }


        public CommentBoxControlViewModel(BusinessAPI businessServer, PatientManager patientManager, ViewProperties viewProperties)
        {
            try
            {
                this._businessServer = businessServer;
                this._patientManager = patientManager;
                ViewProperties = viewProperties;
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("BusinessSystemControlsLibrary.ViewModel.CommentBoxControlViewModel.ctor()" + ex);
                throw;
            }
        }

        /// <summary>
        /// Does nothing unless there are unsaved edits. The text is encoded as UTF-16
        /// (Encoding.Unicode) and stored under the current patient with the fixed value 1. A null
        /// Comments makes GetBytes throw, and like any other failure this is only logged, so the
        /// dirty flag stays set.
        /// </summary>
        private void OnSaveComments(object obj)
        {
            try
            {
                if (IsDataUnSaved == true)
                {
                    byte[] comments = Encoding.Unicode.GetBytes(Comments);
                    int uidNo;
                    _patientManager.PutPatientComments(_businessServer.CurrentPatient.Id, 1, comments, out uidNo);
                    log4net.l.log.Info("Patient comments saved");
                    IsDataUnSaved = false;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("BusinessSystemControlsLibrary.ViewModel.CommentBoxControlViewModel.OnSaveComments()" + ex);
            }
        }
        /// <summary>
        /// Asks the user before saving pending edits; answering No drops them by clearing the flag,
        /// while a failed save leaves them pending.
        /// </summary>
        public void SaveComments()
        {
            try
            {
                if (IsDataUnSaved == true)
                {
                    string message = DefaultConfigurationData.GetResourceByName("MiscRes:tbUnsavedPatientComments");
                    string caption = "Noah 4 - " + DefaultConfigurationData.GetResourceByName("MiscRes:tbUnsavedData");
                    if (BusinessSystemExternalControlsLibrary.Controls.CustomMessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                    {
                        // A null argument is passed because OnSaveComments ignores its parameter.
                        OnSaveComments(null);
                    }
                    else
                    {
                        IsDataUnSaved = false;
                    }
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.SaveComments():" + ex);
            }

        }

        /// <summary>
        /// Collapsing leaves a fixed 35-pixel strip, which presumably leaves room for the header,
        /// while expanding takes half a star share of the remaining grid space.
        /// </summary>
        public void OnCollapsedAction(object obj)
        {
            ViewProperties.CommentBoxControlHeight = new GridLength(35, GridUnitType.Pixel);
        }

        public void OnExpandedAction(object obj)
        {
            ViewProperties.CommentBoxControlHeight = new GridLength(0.5, GridUnitType.Star);
        }
        /// <summary>
        /// CurrentPatient must be set on the business server before this runs, or the failure is
        /// logged and the text is left as it was.
        /// </summary>
        public void LoadComments()
        {
            try
            {
                object patientComments = new object();
                _patientManager.GetPatientComments(_businessServer.CurrentPatient.Id, 1, ref patientComments);
                SimpleTextComment comments = patientComments as SimpleTextComment;
                // The flag is raised before the assignment so the setter does not mark the loaded
                // text as an edit. It is also cleared after the assignment because, when the
                // loaded text equals the current one, the setter's body does not run and would not
                // reset it.
                _isLoadedFirstTime = true;
                IsDataUnSaved = false;
                if (comments != null)
                {
                    Comments = comments.Comments;
                }
                else
                {
                    // A missing comment, or one of a type other than SimpleTextComment, shows as
                    // an empty box rather than keeping the previous patient's text.
                    Comments = string.Empty;
                }
                _isLoadedFirstTime = false;
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("BusinessSystemControlsLibrary.ViewModel.CommentBoxControlViewModel.LoadComments()" + ex);
            }
        }
    }
}
