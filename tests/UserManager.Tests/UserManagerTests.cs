using System;
using NoahSystemCS_SharedLib;
using Xunit;

namespace UserManager.Tests
{
    public class UserManagerTests
    {
        [Fact]
        public void StrongPasswordNeedsEightCharactersWithUpperLowerAndDigit()
        {
            UserManager um = new UserManager(null);

            Assert.True(um.IsPasswordStrong("Secret12"));
            Assert.False(um.IsPasswordStrong("Secre12"));
            Assert.False(um.IsPasswordStrong("secret12"));
            Assert.False(um.IsPasswordStrong("SECRET12"));
            Assert.False(um.IsPasswordStrong("Secretxy"));
            Assert.False(um.IsPasswordStrong(null));
        }

        [Fact]
        public void RoleHasARightOnlyWhenItHoldsEveryBit()
        {
            UserRole level2 = new UserRole(Util.DefaultUserRoles[2]);

            Assert.True(level2.HasRight(UserRights.SetUserPassword));
            Assert.False(level2.HasRight(UserRights.DeleteData));
            Assert.False(level2.HasRight(UserRights.SetUserPassword | UserRights.DeleteData));
            Assert.True(level2.HasRight(UserRights.None));
            Assert.True(new UserRole(Util.DefaultUserRoles[0]).HasRight(UserRights.DBAdm | UserRights.ViewActivityLogFile));
        }

        [Fact]
        public void Noah4UserMapsToUserAndBackKeepingThePasswordUnlessChanged()
        {
            Noah4User n = new Noah4User { ID = 7, UserName = "ann", Name = "Ann Lee", Initials = "AL", Password = "stored", Rights = (int)RoleID.Level1, UserActive = true, UserGUID = Guid.NewGuid(), BusinessSystemUserID = "B7", Notes = "note", Image = new byte[] { 1 } };
            UserRole level1 = new UserRole(Util.DefaultUserRoles[1]) { RoleName = "Level 1" };

            User u = new User(n, level1);
            Noah4User back = u.ToNoah4User();

            Assert.Equal(7, u.Id);
            Assert.Equal("Level 1", u.RoleName);
            Assert.True(u.Role.HasRight(UserRights.DeleteData));
            Assert.Null(back.Password);
            Assert.Equal(new object[] { 7, "ann", "Ann Lee", "AL", (int)RoleID.Level1, true, n.UserGUID, "B7", "note" },
                new object[] { back.ID, back.UserName, back.Name, back.Initials, back.Rights, back.UserActive, back.UserGUID, back.BusinessSystemUserID, back.Notes });
            Assert.Same(n.Image, back.Image);

            u.Password = "New1pass";
            u.Role = new UserRole(Util.DefaultUserRoles[2]);
            back = u.ToNoah4User();

            Assert.True(PasswordHash.ValidatePassword(PasswordHash.CreateClientHash("New1pass"), back.Password));
            Assert.Equal((int)RoleID.Level2, back.Rights);
        }
    }
}
