using NoahSystemCS_SharedLib;
using Xunit;

namespace NoahSystemCS_SharedLib.Tests
{
    public class SharedLibTests
    {
        [Fact]
        public void ServerHashAcceptsOnlyTheRightPassword()
        {
            string hash = PasswordHash.CreateServerHash(PasswordHash.CreateClientHash("s3cret"));

            Assert.True(PasswordHash.ValidatePassword(PasswordHash.CreateClientHash("s3cret"), hash));
            Assert.False(PasswordHash.ValidatePassword(PasswordHash.CreateClientHash("S3cret"), hash));
            Assert.NotEqual(hash, PasswordHash.CreateServerHash(PasswordHash.CreateClientHash("s3cret")));
        }

        [Fact]
        public void VersionedHashIsReadBackAndDamagedHashesFail()
        {
            string hash = PasswordHash.CreateServerHash("pw", 2);
            string[] parts = hash.Split(':');

            Assert.Equal("2", parts[0]);
            Assert.True(PasswordHash.ValidatePassword("pw", hash));
            // Fewer iterations give another key, so the stored hash no longer matches.
            Assert.False(PasswordHash.ValidatePassword("pw", string.Join(":", parts[0], "9999", parts[2], parts[3])));
            Assert.False(PasswordHash.ValidatePassword("pw", null));
            Assert.False(PasswordHash.ValidatePassword("pw", "2:10000:not base64:AAAA"));
            Assert.False(PasswordHash.ValidatePassword("pw", "0:" + string.Join(":", parts, 1, 3)));
        }

        [Fact]
        public void DefaultRolesGiveLevel2TheLevel1RightsWithoutDelete()
        {
            Noah4UserRole[] roles = Util.DefaultUserRoles;

            Assert.Equal(new[] { RoleID.Administrator, RoleID.Level1, RoleID.Level2 }, new[] { roles[0].RoleID, roles[1].RoleID, roles[2].RoleID });
            Assert.Equal(UserRights.All, roles[0].Rights);
            Assert.Equal(UserRights.DeleteData, roles[1].Rights & UserRights.DeleteData);
            Assert.Equal(roles[1].Rights & ~UserRights.DeleteData, roles[2].Rights);
            Assert.Equal(UserRights.None, roles[1].Rights & (UserRights.DBAdm | UserRights.InstUInstModules));
        }

        [Fact]
        public void ServiceAppUserAvoidsTakenNamesAndIsRecognised()
        {
            Noah4User[] users = { new Noah4User { Initials = "nr", UserName = "noahrouter" }, new Noah4User { Initials = "or", UserName = "noahrouterz" } };

            Noah4User u = Util.CreateNoah4ServiceAppUser(NoahModuleID.NoahRouter, users);

            Assert.Equal("pr", u.Initials);
            Assert.Equal("noahrouterzz", u.UserName);
            Assert.Equal("Noah Router", u.Name);
            Assert.Equal("noahsetup", Util.CreateNoah4ServiceAppUser(12345, null).UserName);
            Assert.True(Util.IsServiceAppLoginName(u.UserName));
            Assert.True(Util.IsServiceAppLoginName("noahsetup"));
            Assert.False(Util.IsServiceAppLoginName("noahrouters"));
            Assert.False(Util.IsServiceAppLoginName(null));
        }
    }
}
