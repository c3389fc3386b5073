using System;
using System.Linq;
using System.Text;
using NoahSystemCS_SharedLib;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Exceptions;
using Xunit;

namespace Privevex.Noah.BusinessAPI.Tests
{
    public class BusinessAPIRuleTests
    {
        [Fact]
        public void ClientEventsGetTheNamesEachApplicationSwitchesOn()
        {
            Assert.Equal(BusinessAPI.NOAHEventType.MetaDataDeleted, BusinessAPI.ToNOAHEventType(NCEventType.ActionDeleted));
            Assert.Equal(BusinessAPI.NOAHEventType.PatientDetailsUpdated, BusinessAPI.ToNOAHEventType(NCEventType.PatientUpdated));
            // One event, several names: the patient browser, the patient manager and the message
            // plug-in each see a data-command event; both main windows see MustDisconnect.
            BusinessAPI.NOAHEventType? gpdp = BusinessAPI.ToNOAHEventType(NCEventType.GPDPEvent);
            Assert.Equal(BusinessAPI.NOAHEventType.NOAHEVENT_GPDP_EVENT_RECEIVED, gpdp);
            Assert.Equal(BusinessAPI.NOAHEventType.MessageGPDPEvent, gpdp);
            Assert.Equal(BusinessAPI.NOAHEventType.NOAHMustDisconnect, BusinessAPI.ToNOAHEventType(NCEventType.MustDisconnect));
            Assert.Equal(BusinessAPI.NOAHEventType.MODULE_CONNECTED, BusinessAPI.ToNOAHEventType(NCEventType.ModuleConnected));
            Assert.Null(BusinessAPI.ToNOAHEventType(NCEventType.nceAddUnboundAction));
        }

        [Fact]
        public void ArchivedVersionsAreListedUnderTheLiveActionWithTheirGUIDNewestFirst()
        {
            Guid g = Guid.NewGuid();
            Noah4Action[] actions =
            {
                new Noah4Action { ID = 1, ActionGUID = g },
                new Noah4Action { ID = 2, ActionGUID = g, IsArchived = true, Description = "old", LastModifiedDate = new DateTime(2020, 1, 1) },
                new Noah4Action { ID = 3, ActionGUID = g, IsArchived = true, Description = "older", LastModifiedDate = new DateTime(2019, 1, 1) },
                new Noah4Action { ID = 4, ActionGUID = Guid.NewGuid() },
            };

            var byAction = BusinessAPI.GroupArchivedActions(actions);

            Assert.Equal(new[] { 1 }, byAction.Keys.ToArray());
            Assert.Equal(new[] { "old", "older" }, byAction[1].Select(a => a.Description).ToArray());
        }

        [Fact]
        public void ModulesAreStartedWithTheModuleAPICommandLine()
        {
            string line = Module.MakeCommandLine(new CmdLineModuleAPI(0x50012, 12, null, null, null, true, "/x"));
            Assert.Equal("-NoahModuleAPI Module=327698 Action=12 Print=True /x", line);
            Assert.Equal("-NoahModuleAPI Module=7", Module.MakeCommandLine(new CmdLineModuleAPI(7, null, null, null, null, null)));
        }

        [Fact]
        public void OnlyLicenceTypes0And10AreDemoLicences()
        {
            Assert.True(BusinessAPI.IsDemoLicenseType(0));
            Assert.True(BusinessAPI.IsDemoLicenseType(10));
            Assert.False(BusinessAPI.IsDemoLicenseType(1));
            Assert.False(BusinessAPI.IsDemoLicenseType(18));
        }

        [Fact]
        public void AlertsAreFilteredOnIsReadAndKeepTheirPriority()
        {
            NoahDataObjects.DashboardAlert[] alerts =
            {
                new NoahDataObjects.DashboardAlert { Description = "read", IsRead = true, Priority = 2 },
                new NoahDataObjects.DashboardAlert { Description = "new", IsRead = false, Priority = 1 },
            };

            DashboardAlert[] unread = BusinessAPI.FilterAlerts(alerts, false);
            Assert.Equal("new", unread.Single().Description);
            Assert.Equal(Priority.Priority1, unread.Single().Priority);
            Assert.Equal(2, BusinessAPI.FilterAlerts(alerts, null).Length);
            Assert.Null(BusinessAPI.FilterAlerts(null, null));
        }

        [Fact]
        public void SessionPropertiesAreReadFromTheActionsXml()
        {
            Action a = new Action { PublicData = Encoding.UTF8.GetBytes("<Session Lang=\"7\"><Remarks>true</Remarks><Bounds>0;120</Bounds></Session>") };

            Assert.True(a.PropertyExists("Bounds"));
            Assert.False(a.PropertyExists("Missing"));
            string bounds = a.SessionProperties.GetProperty("Bounds");
            Assert.Equal("0;120", bounds);
            Assert.True(a.SessionProperties.GetProperty("Remarks") == true);
            Assert.Equal(7, a.SessionProperties.GetProperty("Lang", 0));
            Assert.Equal(3, a.SessionProperties.GetProperty("Missing", 3));
            Assert.Null(new Action { PublicData = new byte[] { 1, 2 } }.PropertyExists("Bounds"));
        }

        [Fact]
        public void AnActionIsRemovedBeforeItCanBePurged()
        {
            Actions actions = new Actions(null, null, new[] { new Action { ID = 9 } });
            Assert.True(actions.CanPurge(0));
            Assert.False(actions.CanPurge(1));
            Assert.Throws<Noah_E_Action_Not_RemovedException>(() => actions.Purge(0));
            actions[0].Removed = true;
            Assert.Throws<Noah_E_Action_Already_RemovedException>(() => actions.Remove(0));
        }

        [Fact]
        public void NotificationActionsAreReadFromTheirXml()
        {
            Guid g = Guid.NewGuid();
            NotificationAction n = NotificationAction.FromXml("<NotificationAction><Url>http://localhost/a</Url><ActionGUID>" + g + "</ActionGUID><ModuleParameter>-p</ModuleParameter></NotificationAction>");
            Assert.Equal("http://localhost/a", n.Url);
            Assert.Equal(g, n.ActionGUID);
            Assert.Null(n.ModuleID);
            Assert.Equal("-p", n.ModuleParameter);
        }
    }
}
