using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using NoahDataInterfaces;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ExternalComponents.Model;
using Xunit;

namespace BusinessSystemControlsLibrary.Tests
{
    /// <summary>
    /// The Noah Mobile configuration (ConfigurationService) over a BusinessAPI whose client the test
    /// answers.
    /// </summary>
    public class ConfigurationServiceTests
    {
        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// The service as its constructor builds it, step by step, without the constructor's wait
        /// cursor (a WPF type, which Mono cannot load).
        /// </summary>
        private static ConfigurationService Service(BusinessAPI api)
        {
            var cs = (ConfigurationService)FormatterServices.GetUninitializedObject(typeof(ConfigurationService));
            Set(cs, "businessApi", api);
            Set(cs, "provision", api.ProvisionCreate());
            Call(cs, "RefreshData");
            Set(cs, "manufactures", api.Manufactures);
            AppPermission[] permissions = api.GetAppPermissions();
            Set(cs, "appPermissions", permissions);
            Set(cs, "appPermissionIDs", api.ConvertAppPermissionsToPermissionIDs(permissions));
            Set(cs, "defaultAppPermissionsIDs", api.ConvertAppPermissionsToPermissionIDs((AppPermission[])Call(cs, "GetDefaultAppPermissions", (object)permissions)));
            Set(cs, "apps", cs.GetApps());
            return cs;
        }

        private static FakeNoahClient Server(string cloudLocation)
        {
            FakeNoahClient client = new FakeNoahClient();
            client.Answers["GetMobileCnf"] = a => new NoahDataObjects.MobileCnf { MobileEnable = true, UseLocalBackend = false, CloudLocation = cloudLocation };
            client.Answers["GetManufacturers"] = a => new[] { FakeNoahClient.Stub<IManufacturer>(new Dictionary<string, object> { ["Code"] = 3, ["Name"] = "Maker" }) };
            client.Answers["GetAppPermissions"] = a => new[] { 1, 2, 3 }.Select(id => new NoahDataObjects.AppPermission { PermissionID = id, Default = id != 2 }).ToArray();
            client.Answers["GetMobileApps"] = a => new[] { 0x00030001, 0x00030002, 0x00070001 }
                .Select(id => new NoahDataObjects.MobileApp { ModuleID = id, Name = "App" + id.ToString("X"), MobileAppType = NoahDataObjects.AppType.FittingApp }).ToArray();
            var granted = new Dictionary<int, int[]> { [0x00030001] = new[] { 1, 2, 3 }, [0x00030002] = new[] { 1 }, [0x00070001] = new int[0] };
            client.Answers["GetMobileAppPermissions"] = a => granted[(int)a[1]];
            return client;
        }

        [Fact]
        public void TheServersMobileSettingsAndAppsAreShownWithTheirAccessLevels()
        {
            ConfigurationService cs = Service(Server("AS").Api);

            Assert.True(cs.IsProvisioned);
            Assert.True(cs.IsNoahMobileCloudEnabled);
            Assert.False(cs.IsNoahMobileLanEnabled);
            Assert.Equal(NoahMobileCloudDataCenter.EU, cs.DataCenter);
            // All permissions: GrantAll; some: Default; none: Block. The manufacturer is the module
            // ID's upper 16 bits; an unknown one has no name.
            Assert.Equal(new[] { "App30001:GrantAll:Maker", "App30002:Default:Maker", "App70001:Block:" },
                cs.Apps.Select(app => app.Name + ":" + app.AccessLevel + ":" + app.Manufacturer));
            Assert.Equal(new[] { 1, 2, 3 }, cs.GetAppPermissions(AccessLevel.GrantAll));
            Assert.Equal(new[] { 1, 3 }, cs.GetAppPermissions(AccessLevel.Default));
            Assert.Empty(cs.GetAppPermissions(AccessLevel.Block));
            cs.DefaultAccessLevel = AccessLevel.GrantAll;
            Assert.Equal(AppAccessLevel.All, cs.GetDefaultAppAccessLevel());
        }

        [Theory]
        [InlineData("EU", NoahMobileCloudDataCenter.EU)]
        [InlineData("OC", NoahMobileCloudDataCenter.EU)]
        [InlineData("NA", NoahMobileCloudDataCenter.NAS)]
        [InlineData("SA", NoahMobileCloudDataCenter.NAS)]
        // No stored location: looked up by the machine's address; none known here, so NAS.
        [InlineData(null, NoahMobileCloudDataCenter.NAS)]
        public void TheDataCentreFollowsTheStoredContinent(string cloudLocation, NoahMobileCloudDataCenter expected)
        {
            ConfigurationService cs = Service(Server(cloudLocation).Api);

            Assert.Equal(expected, cs.DataCenter);
            Assert.Equal(cloudLocation != null, cs.IsProvisioned);
        }
    }
}
