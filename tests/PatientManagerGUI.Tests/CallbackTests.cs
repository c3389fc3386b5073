using System.Collections.Generic;
using CommonControlsLibrary.Tests;
using NoahSystemCS_SharedLib;
using PatientManagerServer;
using Xunit;

namespace PatientManagerGUI.Tests
{
    /// <summary>
    /// The callbacks NOAH's client makes on the Patient Manager started as its business system.
    /// </summary>
    public class CallbackTests
    {
        [Fact]
        public void PatientsAreFoundByTheNumberInTheInfo()
        {
            FakeServer server = new FakeServer();
            server.Answer = cmd => cmd.Command == Noah4SystemCommandEnum.GetPatientsCount ? (object)3
                : cmd.Command == Noah4SystemCommandEnum.GetPatients ? new[] { new Noah4Patient { ID = 4, PatientNo = "17" }, new Noah4Patient { ID = 5, PatientNo = "8" }, new Noah4Patient { ID = 6, PatientNo = "17" } }
                : null;
            PatientManager patientManager = new PatientManager();
            patientManager.Init(server.Api, new Dictionary<int, string>());
            BSCallBackImp callback = new BSCallBackImp(patientManager);

            int[] ids;
            Assert.True(callback.GetPatientIDsByInfo(new[] { 1, 2, 17 }, out ids));
            Assert.Equal(new[] { 4, 6 }, ids);
            Assert.True(callback.GetPatientIDsByInfo("8", out ids));
            Assert.Equal(new[] { 5 }, ids);
            Assert.False(callback.GetPatientIDsByInfo(new[] { 1, 2, 9 }, out ids));
            Assert.Empty(ids);
        }
    }
}
