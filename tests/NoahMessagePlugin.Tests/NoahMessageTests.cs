using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NoahMessagePlugin.DatabaseAccessLayer;
using NoahMessagePlugin.Model;
using NoahMessagePlugin.ViewModel;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using SharedTests;
using Xunit;

namespace NoahMessagePlugin.Tests
{
    public class NoahMessageTests
    {
        /// <summary>
        /// The client service's side, in a second AppDomain: answers the message commands over IPC.
        /// </summary>
        public class ServiceSide : IpcClientService
        {
            public static string Calls = "";

            class Answers : RealProxy
            {
                public Answers() : base(typeof(INoahClient)) { }

                public override IMessage Invoke(IMessage msg)
                {
                    IMethodCallMessage m = (IMethodCallMessage)msg;
                    object[] outs = (object[])m.Args.Clone();
                    if (m.MethodName == "ConnectNC")
                        outs[11] = 3;
                    if (m.MethodName == "HandleNoahDataWrapper")
                    {
                        Noah4SystemCommand cmd = (Noah4SystemCommand)m.Args[1];
                        Calls += cmd.Command + " " + cmd.Data + " " + cmd.SkipSendEvent + ";";
                        if (cmd.Command == Noah4SystemCommandEnum.GetAllMessages)
                            outs[1] = new List<Noah4Message>
                            {
                                new Noah4Message { ID = 1, MessageID = "DbBackupFailed", ShortMessageID = "DbBackupFailedShort", MessageGroup = 1, Severity = 1, ReportDateTime = new DateTime(2024, 5, 1) },
                                new Noah4Message { ID = 2, MessageID = "DbSizeHigh", ShortMessageID = "DbSizeHighShort", MessageGroup = 3, Severity = 2, ReportDateTime = new DateTime(2024, 5, 2) },
                            };
                    }
                    return new ReturnMessage(null, outs, outs.Length, m.LogicalCallContext, m);
                }
            }

            protected override INoahClient Client()
            {
                return (INoahClient)new Answers().GetTransparentProxy();
            }

            public string Report()
            {
                return Calls;
            }
        }

        [Fact]
        public void MessagesAreReadAndDeletedThroughTheBusinessAPI()
        {
            using (var service = new ClientServiceDomain<ServiceSide>())
            {
                BusinessAPI api = new BusinessAPI();
                api.Initialize(null, NoahAppType.VisualizationTool);
                MessageGPDPManager manager = new MessageGPDPManager(api);

                List<Noah4Message> messages = manager.GetAllMessages();
                manager.DeleteMessage(2);
                api.Dispose();

                Assert.Equal(new[] { "1 DbBackupFailed 1 1", "2 DbSizeHigh 3 2" }, messages.Select(m => String.Join(" ", m.ID, m.MessageID, m.MessageGroup, m.Severity)));
                Assert.Equal("GetAllMessages  False;DeleteMessage 2 False;", service.Side.Report());
            }
        }

        /// <summary>
        /// Keeps the filter the view model sets (the list's view is WPF's).
        /// </summary>
        private class FilterView : ICollectionView
        {
            public Predicate<object> Filter { get; set; }
            public bool CanFilter { get { return true; } }
            public bool CanGroup { get { return false; } }
            public bool CanSort { get { return false; } }
            public CultureInfo Culture { get; set; }
            public object CurrentItem { get { return null; } }
            public int CurrentPosition { get { return -1; } }
            public ObservableCollection<GroupDescription> GroupDescriptions { get { return null; } }
            public ReadOnlyObservableCollection<object> Groups { get { return null; } }
            public bool IsCurrentAfterLast { get { return false; } }
            public bool IsCurrentBeforeFirst { get { return false; } }
            public bool IsEmpty { get { return false; } }
            public SortDescriptionCollection SortDescriptions { get { return null; } }
            public IEnumerable SourceCollection { get { return null; } }
            public event EventHandler CurrentChanged;
            public event CurrentChangingEventHandler CurrentChanging;
            public event NotifyCollectionChangedEventHandler CollectionChanged;
            public bool Contains(object item) { return false; }
            public IDisposable DeferRefresh() { return null; }
            public bool MoveCurrentTo(object item) { return false; }
            public bool MoveCurrentToFirst() { return false; }
            public bool MoveCurrentToLast() { return false; }
            public bool MoveCurrentToNext() { return false; }
            public bool MoveCurrentToPosition(int position) { return false; }
            public bool MoveCurrentToPrevious() { return false; }
            public void Refresh() { }
            public IEnumerator GetEnumerator() { return null; }
        }

        [Fact]
        public void TheFilterTakesTheGroupAndTheSeverityAsALeastLevel()
        {
            FilterView view = new FilterView();
            NoahMessageViewModel vm = new NoahMessageViewModel { MessagesCollection = view };
            List<Noah4MessageModel> messages = new List<Noah4MessageModel>();
            int id = 0;
            foreach (NoahMessageGroupEnum group in new[] { NoahMessageGroupEnum.DatabaseBackup, NoahMessageGroupEnum.DatabaseSize })
                foreach (NoahMessageSeverityEnum severity in new[] { NoahMessageSeverityEnum.Critical, NoahMessageSeverityEnum.Severe, NoahMessageSeverityEnum.Info })
                    messages.Add(new Noah4MessageModel { ID = ++id, MessageGroup = (int)group, Severity = (int)severity });
            MethodInfo selectionChanged = typeof(NoahMessageViewModel).GetMethod("OnMessageGroupSelectionChangedAction", BindingFlags.NonPublic | BindingFlags.Instance);

            Func<NoahMessageGroupEnum, NoahMessageSeverityEnum, string> shown = (group, severity) =>
            {
                vm.SelectedMessageGroup = group;
                vm.SelectedSeverity = severity;
                selectionChanged.Invoke(vm, new object[] { null });
                return view.Filter == null ? "all" : String.Join(",", messages.Where(m => view.Filter(m)).Select(m => m.ID));
            };

            Assert.Equal("1,2", shown(NoahMessageGroupEnum.DatabaseBackup, NoahMessageSeverityEnum.Severe));
            Assert.Equal("1,4", shown(NoahMessageGroupEnum.None, NoahMessageSeverityEnum.Critical));
            Assert.Equal("4,5,6", shown(NoahMessageGroupEnum.DatabaseSize, NoahMessageSeverityEnum.None));
            Assert.Equal("1,2,3,4,5,6", shown(NoahMessageGroupEnum.None, NoahMessageSeverityEnum.Info));
            Assert.Equal("all", shown(NoahMessageGroupEnum.None, NoahMessageSeverityEnum.None));
        }
    }
}
