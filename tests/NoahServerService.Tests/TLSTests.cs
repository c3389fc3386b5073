using System.Linq;
using System.Reflection;
using NoahServerService.TLS;
using Xunit;

namespace NoahServerService.Tests
{
    /// <summary>
    /// The rules under the REST listener's TLS set-up. Making the certificates needs
    /// X509Certificate2.PrivateKey and FriendlyName to be set, which Mono does not support; the
    /// binding needs netsh: those run on Windows only.
    /// </summary>
    public class TLSTests
    {
        // The passphrase file holds the saved text; the certificate's password is made from it
        // with the salt, the same way when it is written and when it is read.
        [Fact]
        public void SavedPassphraseGivesThePasswordTheCertificateWasWrittenWith()
        {
            string password = GenerateHelper.GeneratePassword(30, TLSCertificate.entropy, out string saved, out bool generated);

            Assert.True(generated);
            Assert.Equal(30, saved.Length);
            Assert.NotEqual(saved, password);
            Assert.Equal(password, GenerateHelper.passphraseFromString(saved, TLSCertificate.entropy));
            Assert.NotEqual(password, GenerateHelper.passphraseFromString(saved, TLSCertificate.entropy + "x"));
        }

        // netsh's URL reservations: four header lines, then one block a reservation.
        [Fact]
        public void UrlReservationsAreReadBlockByBlock()
        {
            string[] lines = ("\n    URL Reservations:\n    -----------------\n\n" +
                              "    Reserved URL            : https://127.0.0.1:8201/\n        User: NT AUTHORITY\\SYSTEM\n            Listen: Yes\n            Delegate: No\n\n" +
                              "    Reserved URL            : http://+:80/Temporary_Listen_Addresses/\n        User: \\Everyone\n            Listen: Yes\n            Delegate: Yes\n\n")
                .Split('\n');

            var reservations = BlockSplitter.SplitBlocks(lines, 4).Select(UrlReservation.Parse).ToArray();

            Assert.Equal(2, reservations.Length);
            Assert.Equal("//127.0.0.1:8201/", reservations[0].Url);
            Assert.Equal("SYSTEM", reservations[0].User);
            Assert.True(reservations[0].Listen);
            Assert.False(reservations[0].Delegate);
            Assert.Equal("Everyone", reservations[1].User);
            Assert.True(reservations[1].Delegate);
        }

        // A reservation counts for its own port only (8080 is not 80), and a block without a URL
        // line, as netsh prints in another language, is passed over.
        [Fact]
        public void AReservationCountsForItsOwnPortOnly()
        {
            string[] lines = ("\n    URL Reservations:\n    -----------------\n\n" +
                              "    Reservierte URL         : https://127.0.0.1:8201/\n\n" +
                              "    Reserved URL            : https://127.0.0.1:8080/\n        User: NT AUTHORITY\\SYSTEM\n\n")
                .Split('\n');
            var reservations = BlockSplitter.SplitBlocks(lines, 4).Select(UrlReservation.Parse).ToArray();
            MethodInfo isReserved = typeof(UrlValidator).GetMethod("IsReserved", BindingFlags.NonPublic | BindingFlags.Static);

            Assert.Null(reservations[0].Url);
            Assert.True((bool)isReserved.Invoke(null, new object[] { (ushort)8080, reservations, false }));
            Assert.False((bool)isReserved.Invoke(null, new object[] { (ushort)80, reservations, false }));
        }
    }
}
