using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DuplicatePatientSearchPlugin;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Xunit;

namespace DuplicatePatientSearchPlugin.Tests
{
    /// <summary>
    /// The client service as a BusinessAPI sees it: the test answers each data command; every
    /// command sent is kept in Sent.
    /// </summary>
    public class FakeServer : RealProxy
    {
        public readonly List<Noah4SystemCommand> Sent = new List<Noah4SystemCommand>();
        public Func<Noah4SystemCommand, object> Answer = cmd => null;
        public readonly BusinessAPI Api = new BusinessAPI();

        public FakeServer() : base(typeof(INoahClient))
        {
            typeof(BusinessAPI).GetField("m_Client", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Api, GetTransparentProxy());
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = (object[])call.Args.Clone();
            if (call.MethodName == "HandleNoahDataWrapper")
            {
                Noah4SystemCommand cmd = (Noah4SystemCommand)args[1];
                Sent.Add(cmd);
                args[1] = Answer(cmd);
            }
            return new ReturnMessage(null, args, args.Length, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// The search for duplicates over the server's commands and the list it gives, then which
    /// patients a comparison takes and what a merge leaves of the list.
    /// </summary>
    public class DuplicateSearchTests
    {
        private static DuplicatePatientsData Patient(int id, string first, string last)
        {
            return new DuplicatePatientsData { ID = id, FirstName = first, LastName = last, BirthDate = new DateTime(1950, 1, id), Gender = 2 };
        }

        private static void Fill(params int[][] groups)
        {
            SearchControlData._groupedDuplicatePatients.Clear();
            for (int g = 0; g < groups.Length; g++)
                foreach (int id in groups[g])
                    SearchControlData._groupedDuplicatePatients.Add(new DuplicatePatient { DuplicateId = g + 1, ID = id });
        }

        [Fact]
        public void SearchFindsTheGroupsAndListsTheirPatients()
        {
            FakeServer server = new FakeServer();
            server.Answer = cmd =>
            {
                if (cmd.Command == Noah4SystemCommandEnum.SearchForDuplicatePatientsAsync)
                    return new List<MergePatientsSearchData>
                    {
                        new MergePatientsSearchData { MatchId = new List<int> { 7, 3 } },
                        new MergePatientsSearchData { MatchId = new List<int> { 5, 3 } },
                        new MergePatientsSearchData { MatchId = new List<int> { 9, 8 } },
                        new MergePatientsSearchData()
                    };
                // Patient 8 is no longer there.
                return ((List<int>)cmd.Data).Where(id => id != 8).Select(id => Patient(id, id == 3 ? "Zoe" : "Ann", "Smith")).ToList();
            };
            SearchControlData._searchDatas.Clear();
            SearchControlData._patientsData.Clear();

            // The steps of the progress window's search thread.
            SearchControlData._searchDatas.AddRange(SearchControlData.SearchForDuplicatePatients(server.Api));
            List<int> ids = SearchControlData.GetDuplicatePatientsIds(SearchControlData._searchDatas);
            SearchControlData._patientsData.AddRange(SearchControlData.GetDuplicatePatientsData(server.Api, ids));
            SearchControlData.GroupDuplicatePatients();

            Assert.Null(server.Sent[0].Data);
            Assert.Equal(Noah4SystemCommandEnum.GetDuplicatePatientsDataAsync, server.Sent[1].Command);
            Assert.Equal(new[] { 3, 5, 7, 8, 9 }, (List<int>)server.Sent[1].Data);
            // Group 3 kept one known patient and is left out; within a group Ann sorts before Zoe.
            Assert.Equal(new[] { "1:7", "1:3", "2:5", "2:3" }, SearchControlData._groupedDuplicatePatients.Select(p => p.DuplicateId + ":" + p.ID));
            DuplicatePatient row = SearchControlData._groupedDuplicatePatients[0];
            Assert.Equal("2", row.Gender);
            Assert.Equal(new DateTime(1950, 1, 7), row.SortBirthDate);
            Assert.True(row.Selected);
        }

        [Fact]
        public void ACommandTheServerDoesNotAnswerIsNoEmptyResult()
        {
            FakeServer server = new FakeServer();
            server.Answer = cmd => DatabaseNotification.DataObjectUnknown;

            Assert.Throws<InvalidCastException>(() => SearchControlData.SearchForDuplicatePatients(server.Api));
        }

        [Fact]
        public void ComparisonTakesTheSelectedPatientsOfTheGroupClickedFirst()
        {
            Fill(new[] { 7, 3, 5, 9 }, new[] { 4, 6 });
            SearchControlData._groupedDuplicatePatients.First(p => p.ID == 9).Selected = false;

            Assert.Equal(new[] { 5, 3, 7 }, SearchControlData.IdsToMerge(1, 5));
            // The clicked patient is taken even when unticked.
            Assert.Equal(new[] { 9, 3, 5, 7 }, SearchControlData.IdsToMerge(1, 9));
            Assert.Equal(new[] { 6, 4 }, SearchControlData.IdsToMerge(2, 6));
        }

        [Fact]
        public void MergedPatientsLeaveEveryGroupAndSmallGroupsGo()
        {
            Fill(new[] { 3, 5, 7 }, new[] { 5, 8 }, new[] { 1, 2 });

            SearchControlData.RemoveMergedPatients(new[] { 5 });

            Assert.Equal(new[] { "1:3", "1:7", "3:1", "3:2" }, SearchControlData._groupedDuplicatePatients.Select(p => p.DuplicateId + ":" + p.ID));
            // From a group that is gone the next one is the one after it; both ends wrap round.
            Assert.Equal(3, SearchControlData.NextDuplicateId(2, true));
            Assert.Equal(1, SearchControlData.NextDuplicateId(3, true));
            Assert.Equal(3, SearchControlData.NextDuplicateId(1, false));

            SearchControlData.RemoveMergedPatients(new[] { 3, 1 });
            Assert.Empty(SearchControlData._groupedDuplicatePatients);
            Assert.Equal(0, SearchControlData.NextDuplicateId(1, true));
        }
    }
}
