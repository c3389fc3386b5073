/*
 * Backs the message list view. The API constructor loads all messages through MessageGPDPManager,
 * converts them into bindable models with resolved text, and exposes them through a default
 * collection view that the group and severity drop-downs filter. The drop-down lists are built
 * after loading, because the group list only offers groups that occur in the loaded messages.
 * Deletion asks for confirmation, then removes the message in the database and from the local
 * collection. Message events from the business API only show a message box, and the parameterless
 * constructor leaves every collection null and the drop-downs disabled.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Privevex.Noah.BusinessAPI;
using PRIVEVEX.Noah.CommonUtil;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using NoahMessagePlugin.DatabaseAccessLayer;
using NoahMessagePlugin.Model;
using NoahSystemCS_SharedLib;

namespace NoahMessagePlugin.ViewModel
{

    public class NoahMessageViewModel : ViewModelBase
    {
        #region Private Fields

        private BusinessAPI _businessApi;
        private ObservableCollection<NoahMessageGroupEnum> _messageGroup;
        private NoahMessageGroupEnum _selectedMessageGroup;
        private ObservableCollection<NoahMessageSeverityEnum> _severities;
        private NoahMessageSeverityEnum _selectedSeverity;
        private ICollectionView _messagesCollection;
        private ObservableCollection<Noah4MessageModel> _messages;
        /// <summary>
        /// Built only by the API constructor, so it stays null on the parameterless path.
        /// </summary>
        private MessageGPDPManager _dbManager;
        private ICommand _deleteMessageCommand;
        
        #endregion
        #region Properties

        /// <summary>
        /// Set only by the API constructor; the control's filter SelectionChanged handler invokes
        /// it to rebuild the filter.
        /// </summary>
        public Action<object> MessageGroupSelectionChangedAction { get; private set; }

        public ICommand DeleteMessageCommand
        {
            get
            {
                // The command is created once on first access and reused afterwards.
                if (_deleteMessageCommand == null)
                {
                    _deleteMessageCommand = new DelegateCommand<object>(OnDeleteMessageCommand, false);
                }
                return _deleteMessageCommand;
            }
        }

        internal BusinessAPI API
        {
            get { return _businessApi; }
            set { _businessApi = value; }
        }


        public ObservableCollection<NoahMessageSeverityEnum> Severities
        {
            get { return _severities; }
            set
            {
                if (_severities != value)
                {
                    _severities = value;

                    OnPropertyChanged("Severities");
                }
            }
        }
        public NoahMessageSeverityEnum SelectedSeverity
        {
            get { return _selectedSeverity; }
            set
            {
                if (_selectedSeverity != value)
                {
                    _selectedSeverity = value;

                    OnPropertyChanged("SelectedSeverity");
                }
            }
        }

        public ObservableCollection<NoahMessageGroupEnum> MessageGroups
        {
            get { return _messageGroup; }
            set
            {
                if (_messageGroup != value)
                {
                    _messageGroup = value;

                    OnPropertyChanged("MessageGroups");
                }
            }
        }

        public NoahMessageGroupEnum SelectedMessageGroup
        {
            get { return _selectedMessageGroup; }
            set
            {
                if (_selectedMessageGroup != value)
                {
                    _selectedMessageGroup = value;

                    OnPropertyChanged("SelectedMessageGroup");
                }
            }
        }

        public ObservableCollection<Noah4MessageModel> Messages
        {
            get { return _messages; }
            set
            {
                if (_messages != value)
                {
                    _messages = value;

                    OnPropertyChanged("Messages");
                }
            }
        }

        public ICollectionView MessagesCollection
        {
            get
            {
                return _messagesCollection;
            }
            set
            {
                if (_messagesCollection != value)
                {
                    _messagesCollection = value;

                    OnPropertyChanged("MessagesCollection");
                }
            }
        }

        private bool _enableDropDown;
        /// <summary>
        /// Unlike the other properties, this setter raises PropertyChanged on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public bool EnableDropDown
        {
            get
            {
                return _enableDropDown;
            }
            set { _enableDropDown = value; OnPropertyChanged("EnableDropDown"); }
        }

        #endregion

        /// <summary>
        /// Used when no user could be set: no manager, no messages, no event subscription, and
        /// MessageGroupSelectionChangedAction stays null.
        /// </summary>
        public NoahMessageViewModel()
        {

        }
        public NoahMessageViewModel(BusinessAPI businessApi)
        {
            try
            {
                // API has to be set before the manager is built, since the manager receives the
                // _businessApi field that this assignment fills.
                API = businessApi;
                
                _dbManager = new MessageGPDPManager(_businessApi);

                Messages = new ObservableCollection<Noah4MessageModel>();

                _businessApi = businessApi;
                _businessApi.BusinessAPIEvent += OnBusinessApiOnBusinessAPIEvent;
                MessageGroupSelectionChangedAction = OnMessageGroupSelectionChangedAction;

                // If loading throws, the catch below logs it and the later steps are skipped,
                // including enabling the drop-downs; a null result from GetAllMessages also ends
                // up there.
                foreach (var item in _dbManager.GetAllMessages())
                {
                    Messages.Add(ConvertMessageModelObject(item));
                }
                // Filters are set on this default view, so they change what the bound list shows
                // without removing anything from Messages.
                MessagesCollection = CollectionViewSource.GetDefaultView(Messages);

                // Messages must be filled first, since InitMessageGroups keeps only the groups
                // present in it.
                InitMessageGroups();
                InitSeverities();
                EnableDropDown = true;

            }
            catch (Exception ex)
            {
                NoahMessageCtrl._log.Error("NoahMessageViewModel.NoahMessageViewModel: ", ex);
            }
        }

        private void OnDeleteMessageCommand(Object obj)
        {
            try
            {
                // A null parameter is ignored; a parameter that is not a message model fails the
                // cast and is logged by the catch.
                if (obj == null)
                {
                    return;
                }
                Noah4MessageModel msg = (Noah4MessageModel)obj;
                string strCaption = Text.Get("MiscRes:txtDeleteData");

                if (CustomMessageBox.Show(Text.Get("NoahMessageRes:tbConfirmDeleteMessage"),
                                strCaption,
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    // The database delete comes first; the local Remove then updates the bound
                    // view, and it runs only if the delete call does not throw.
                    _dbManager.DeleteMessage(msg.ID);
                    Messages.Remove(msg);
                }   
            }
            catch (Exception ex)
            {
                NoahMessageCtrl._log.Error("NoahMessageViewModel.OnDeleteMessageCommand: ", ex);
            }
            
        }

        private Noah4MessageModel ConvertMessageModelObject(Noah4Message noah4Message)
        {
            // Both message IDs are turned into display text with config placeholders filled in;
            // the other fields are copied as they are.
            return new Noah4MessageModel
            {
                ID = noah4Message.ID,
                MessageID = GetText(noah4Message.MessageID),
                MessageGroup = noah4Message.MessageGroup,
                ShortMessageID = GetText(noah4Message.ShortMessageID),
                ReportDateTime = noah4Message.ReportDateTime,
                Severity = noah4Message.Severity
            };

        }
        private String GetText(string resourceId)
        {

            string text = Text.Get("MessageRes:" + resourceId);

            //Check if the text contains [key], if yes, then replace it with the value stored in the config file
            if (text.Contains("["))
            {
                // Example: the text "Limit [value] reached" splits into "Limit ", "value" and "
                // reached", and the middle part is replaced by the configured Value. Only the
                // first bracket pair is substituted, and a closing bracket is expected after the
                // opening one.
                char[] Splitter = { '[', ']' };
                var arr = text.Split(Splitter);

                //[1] contains the word inside the square brackets
                string matchingValue = arr[1];
                text = arr[0] + GetValueFromConfig(matchingValue) + arr[2];
            }

            return text;
        }
        private string GetValueFromConfig(string str)
        {
            // The settings come from NoahServerService.exe.config in the shared ConfigFiles folder
            // under common application data, and the file is opened again for each placeholder.
            string noahServerConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(@"PRIVEVEX{0}Noah{0}ConfigFiles{0}{1}", Path.DirectorySeparatorChar, "NoahServerService.exe.config"));
            var exeFileMap = new ExeConfigurationFileMap { ExeConfigFilename = noahServerConfigPath };
            var config = ConfigurationManager.OpenMappedExeConfiguration(exeFileMap, ConfigurationUserLevel.None);
            var procentageSettings = (CommonUtil.AppConfigProcentage)config.Sections.Get("ProcentageSettings");

            // Only the keys value and link are recognised; any other key is replaced by an empty
            // string.
            if(str == "value")
            {
                return procentageSettings.Value;
            }
            else if(str == "link")
            {
                return procentageSettings.Link;
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Rebuilds the filter from the two selections: with both at None the filter is removed;
        /// otherwise a group must match exactly and a severity acts as a threshold. Critical keeps
        /// only Critical, Severe keeps Severe and Critical, and Info keeps Info, Severe and
        /// Critical. E.g. group None with Severe shows Severe and Critical messages from every
        /// group.
        /// </summary>
        private void OnMessageGroupSelectionChangedAction(object obj)
        {
            if (SelectedMessageGroup == NoahMessageGroupEnum.None && SelectedSeverity == NoahMessageSeverityEnum.None)
            {
                MessagesCollection.Filter = null;
            }
            else if (SelectedMessageGroup != NoahMessageGroupEnum.None && SelectedSeverity != NoahMessageSeverityEnum.None)
            {
                // The lambda reads SelectedSeverity and SelectedMessageGroup when the view
                // evaluates it, not when it is assigned; assigning Filter makes the view
                // re-evaluate every item.
                MessagesCollection.Filter = item =>
                                           {
                                               switch (SelectedSeverity)
                                               { 
                                                   case NoahMessageSeverityEnum.Severe:
                                                       return ((Noah4MessageModel)item).MessageGroup == (int)SelectedMessageGroup && (((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Severe || ((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Critical);
                                                   case NoahMessageSeverityEnum.Critical:
                                                       return ((Noah4MessageModel)item).MessageGroup == (int)SelectedMessageGroup && ((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Critical;
                                                   case NoahMessageSeverityEnum.Info:
                                                       return ((Noah4MessageModel)item).MessageGroup == (int)SelectedMessageGroup && (((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Severe || ((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Critical || ((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Info);
                                                   // Any other severity value hides every message.
                                                   default:
                                                       break;
                                               }
                                               return false;
                                           };

            }
            else if (SelectedMessageGroup == NoahMessageGroupEnum.None && SelectedSeverity != NoahMessageSeverityEnum.None)
            {

                MessagesCollection.Filter = item =>
                                           {
                                               switch (SelectedSeverity)
                                               {
                                                   case NoahMessageSeverityEnum.Severe:
                                                       return (((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Severe || ((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Critical);
                                                   case NoahMessageSeverityEnum.Critical:
                                                       return ((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Critical;
                                                   case NoahMessageSeverityEnum.Info:
                                                       return (((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Severe || ((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Critical || ((Noah4MessageModel)item).Severity == (int)NoahMessageSeverityEnum.Info);
                                                   default:
                                                       break;
                                               }
                                               return false;
                                           };


            }
            else if (SelectedMessageGroup != NoahMessageGroupEnum.None && SelectedSeverity == NoahMessageSeverityEnum.None)
            {

                MessagesCollection.Filter = item => ((Noah4MessageModel)item).MessageGroup == (int)SelectedMessageGroup;
            }

        }

        private void OnBusinessApiOnBusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            switch (arg.EventType)
            {
                // Only MessageGPDPEvent is acted on; every other event type falls to the empty
                // default.
                case BusinessAPI.NOAHEventType.MessageGPDPEvent:
                    OnGPDPEventReceived(arg);
                    break;
                default:
                    break;
            }
        }
        private void OnGPDPEventReceived(IBusinessAPIEventArg arg)
        {
            try
            {
                // Events without a Noah4Notification payload are ignored; notifications only show
                // a box and do not change Messages.
                Noah4Notification notification = arg.CustomEventData as Noah4Notification;
                if (notification != null)
                {
                    switch (notification.NotificationType)
                    {
                        case Noah4NotificationTypeEnum.MessageAdded:
                            CustomMessageBox.Show(string.Format("Message with ID:{0}  added", notification.MessageID));
                            break;
                        case Noah4NotificationTypeEnum.MessageDeleted:
                            CustomMessageBox.Show(string.Format("Message with ID:{0}  deleted", notification.MessageID));
                            break;
                        case Noah4NotificationTypeEnum.MessageIssueResolved:
                            CustomMessageBox.Show(string.Format("Message with ID:{0}  resolved ", notification.MessageID));
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                NoahMessageCtrl._log.Error("NoahMessageViewModel.OnGPDPEventReceived: ", ex);
            }
        }

        private void InitSeverities()
        {
            Severities = new ObservableCollection<NoahMessageSeverityEnum>();

            // Enum.GetValues returns the values sorted by their underlying number, so the first
            // item, selected below, is the lowest-valued severity.
            foreach (var item in Enum.GetValues(typeof(NoahMessageSeverityEnum)))
            {
                Severities.Add((NoahMessageSeverityEnum)item);
            }

            SelectedSeverity = Severities[0];
        }
        private void InitMessageGroups()
        {
            MessageGroups = new ObservableCollection<NoahMessageGroupEnum>();
            
            foreach (var severityType in Enum.GetValues(typeof(NoahMessageGroupEnum)))
            {
                var sev = (int)severityType;
                // A group is listed when at least one loaded message belongs to it, and None is
                // always listed; e.g. messages in groups 2, 2 and 5 give None plus whichever enum
                // values equal 2 and 5.
                if (Messages.Where(m => m.MessageGroup == sev).FirstOrDefault() != null || (NoahMessageGroupEnum)severityType == NoahMessageGroupEnum.None)
                {
                    MessageGroups.Add((NoahMessageGroupEnum)severityType);
                }
            }

            // The first listed group, in enum value order, becomes the initial selection.
            if (MessageGroups.Count >= 1)
                SelectedMessageGroup = MessageGroups[0];
        }
    }
}
