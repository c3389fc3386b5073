using NoahServerAdministration.ViewModel;
using NoahSystemCS_SharedLib;
using Xunit;

namespace ConsolePlugins.Tests
{
    /// <summary>
    /// 020: the numbering and edit-old-actions settings behind the page's radio buttons.
    /// </summary>
    public class ServerAdministrationTests
    {
        [Fact]
        public void RadioButtonsShowTheServersSettingsAndNumberingIsWrittenBack()
        {
            FakeNoahClient fake;
            PNViewModel vm = new PNViewModel(FakeNoahClient.Connect(c => c.Command == Noah4SystemCommandEnum.GetPatientNumbering ? (object)true : null, out fake));
            fake.Settings["EditOldActionsAllowed"] = false;

            vm.updateRadioButton();

            Assert.True(vm.PatientNumberingAutoSelected);
            Assert.False(vm.PatientNumberingManuallySelected);
            Assert.True(vm.AllowEditActionNo);
            Assert.False(vm.AllowEditActionYes);

            vm.changepatientNumbering(false);
            Noah4SystemCommand put = fake.Sent[fake.Sent.Count - 1];
            Assert.Equal(Noah4SystemCommandEnum.PutPatientNumbering, put.Command);
            Assert.Equal(false, put.Data);
        }
    }
}
