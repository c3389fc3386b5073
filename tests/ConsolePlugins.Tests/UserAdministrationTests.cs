using System.Reflection;
using System.Runtime.Serialization;
using CoreUtil;
using NoahSystemCS_SharedLib;
using Privevex.Noah.UserAdministration.ViewModel;
using UserManager;
using Xunit;

namespace ConsolePlugins.Tests
{
    /// <summary>
    /// 078: the user levels' rights behind the checkboxes and the audit texts of a change. The view
    /// model is made without its constructor (that one needs the WPF page's logger), its own
    /// methods do the work.
    /// </summary>
    public class UserAdministrationTests
    {
        private static object Call(object vm, string method, params object[] args)
        {
            return typeof(AdminCtrlViewModel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, args);
        }

        [Fact]
        public void CheckboxesShowTheLevelsRightsAndAChangeIsWrittenBack()
        {
            AdminCtrlViewModel vm = (AdminCtrlViewModel)FormatterServices.GetUninitializedObject(typeof(AdminCtrlViewModel));
            UserRole[] roles = { new UserRole(Util.DefaultUserRoles[0]), new UserRole(Util.DefaultUserRoles[1]), new UserRole(Util.DefaultUserRoles[2]) };
            roles[1].Rights = UserRights.InstUInstModules | UserRights.ViewNoahRelatedActions | UserRights.SetUserPassword;
            roles[2].Rights = UserRights.SetUserPassword;

            Call(vm, "SetUserRoles", new object[] { roles });

            Assert.True(vm.DbAdm1);
            Assert.True(vm.PrintNoahRelatedActions1);
            Assert.False(vm.DeleteData1);
            Assert.True(vm.UnsavedData());

            vm.DeleteData2 = true;
            vm.SetUserPassword2 = false;
            UserRole[] written = (UserRole[])Call(vm, "GetUserRoles");

            Assert.Equal(UserRights.InstUInstModules | UserRights.ViewNoahRelatedActions | UserRights.SetUserPassword, written[1].Rights);
            Assert.Equal(UserRights.DeleteData, written[2].Rights);
            Assert.Equal(UserRights.All, written[0].Rights);
        }

        [Fact]
        public void AuditTextsNameTheChanges()
        {
            object vm = FormatterServices.GetUninitializedObject(typeof(AdminCtrlViewModel));

            Assert.Equal("Revoked: SetUserPassword Added: DeleteData", Call(vm, "GetDifferenceInRoles", "SetUserPassword, ViewNoahRelatedActions", "ViewNoahRelatedActions, DeleteData"));
            Assert.Equal("No changes", Call(vm, "GetDifferenceInRoles", "SetUserPassword, ViewNoahRelatedActions", "SetUserPassword"));

            LoginSystemInf before = new LoginSystemInf { LoginSystemEnabled = true, ForceStrongPassword = false, UseTorreRexin = true };
            LoginSystemInf after = new LoginSystemInf { LoginSystemEnabled = false, ForceStrongPassword = true, UseTorreRexin = true, RoleOrGroupAdministrator = "Admins" };
            Assert.Equal(" Login System Disabled, RoleOrGroupAdministrator Admins", Call(vm, "GetChangeInSettingsAsString", before, after));
            after.LoginSystemEnabled = true;
            Assert.Equal(" Strong password has been turned on, RoleOrGroupAdministrator Admins", Call(vm, "GetChangeInSettingsAsString", before, after));
            after.ForceStrongPassword = false;
            after.PasswordNeverExpires = true;
            Assert.Equal(" Password expiration turned off, RoleOrGroupAdministrator Admins", Call(vm, "GetChangeInSettingsAsString", before, after));
        }
    }
}
