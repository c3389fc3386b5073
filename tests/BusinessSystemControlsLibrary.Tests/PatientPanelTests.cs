using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Audiogram200;
using BusinessSystemControlsLibrary.Implementation;
using BusinessSystemControlsLibrary.ViewModel;
using NoahSystemCS_SharedLib;
using PatientManagerServer;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Xunit;
using Action = Privevex.Noah.BusinessAPI.Action;

namespace BusinessSystemControlsLibrary.Tests
{
    /// <summary>
    /// The client panels under the patient list: the latest devices and the latest audiogram of the
    /// current client, as the client service hands over its sessions.
    /// </summary>
    public class PatientPanelTests
    {
        private static readonly DateTime Day = new DateTime(2020, 5, 1);

        /// <summary>
        /// A format 100 fitting blob: type name in bytes 0-39, the remote's serial number in 41-61,
        /// the instrument's in 112-132.
        /// </summary>
        private static byte[] Fitting(string typeName, string serial, int serialAt)
        {
            byte[] blob = new byte[140];
            Encoding.ASCII.GetBytes(typeName).CopyTo(blob, 0);
            Encoding.ASCII.GetBytes(serial).CopyTo(blob, serialAt);
            return blob;
        }

        private static Noah4Action Act(int id, short code, short format, int day, byte[] data, bool removed = false)
        {
            return new Noah4Action { ID = id, DataTypeCode = code, DataFmtStd = format, CreateDate = Day.AddDays(day), PublicBlob = data, Removed = removed };
        }

        private static Patient CurrentPatient(params Noah4Action[][] sessions)
        {
            FakeNoahClient client = new FakeNoahClient();
            client.Answers["GetCurrentPatient"] = a => FakeNoahClient.Stub<IPatient>(new Dictionary<string, object> { ["PatientID"] = 7 });
            client.Answers["GetNoah4SessionsForPatient"] = a => sessions.Select((actions, i) => new Noah4Session { ID = i + 1, PatientID = 7, noah4Actions = actions.ToList() }).ToArray();
            return client.Api.CurrentPatient;
        }

        [Fact]
        public void TheDevicesPanelShowsTheNewestFittingOfEachEarAndTheRemote()
        {
            Patient patient = CurrentPatient(
                new[] { Act(1, DataTypes.DeviceSelectionLeft, 100, 1, Fitting("Old left", "L-1", 112)), Act(2, DataTypes.DeviceSelectionRight, 100, 1, Fitting("Right aid", "R-1", 112)) },
                new[] { Act(3, DataTypes.DeviceSelectionLeft, 100, 3, Fitting("New left", "L-2", 112)), Act(4, DataTypes.LeftControl, 100, 3, Fitting("Remote", "RC-9", 41)),
                        Act(5, DataTypes.DeviceSelectionLeft, 100, 4, Fitting("Removed left", "L-3", 112), removed: true) });
            LatestActions latest = new LatestActions();
            latest.Init(patient);
            DevicesControlViewModel devices = new DevicesControlViewModel(null);

            devices.InitDevices(latest);

            Assert.Equal("New left/L-2", devices.LeftSelectionAction.TypeName + "/" + devices.LeftSelectionAction.SerialNumber);
            Assert.Equal("Right aid/R-1", devices.RightSelectionAction.TypeName + "/" + devices.RightSelectionAction.SerialNumber);
            Assert.Equal("Remote/RC-9", devices.RemoteControlAction.TypeName + "/" + devices.RemoteControlAction.SerialNumber);
            Assert.Equal(3, devices.LeftSelectionAction.Action.ID);
        }

        [Fact]
        public void NoPatientKeepsTheLatestActionsAndDevicesWithoutReadableDataShowNothing()
        {
            LatestActions latest = new LatestActions();
            latest.Init(CurrentPatient(new[] { Act(1, DataTypes.DeviceSelectionLeft, 0, 1, Fitting("Left", "L-1", 112)),
                                               Act(2, DataTypes.DeviceSelectionRight, 100, 1, null), Act(3, DataTypes.Audiogram, 200, 1, new byte[0]) }));

            latest.Init(null);

            Assert.Equal(new[] { 1, 2, 3 }, new[] { latest.LeftSelection.ID, latest.RightSelection.ID, latest.LatestAudiogramAction.ID });
            Assert.Null(latest.RemoteControl);
            DevicesControlViewModel devices = new DevicesControlViewModel(null);
            devices.InitDevices(latest);
            // Format 0 and no data give no device.
            Assert.Null(devices.LeftSelectionAction);
            Assert.Null(devices.RightSelectionAction);
        }

        [Fact]
        public void AnEditAfterTheSameCommentWasLoadedAgainIsMarkedUnsaved()
        {
            FakeNoahClient client = new FakeNoahClient();
            client.Answers["GetCurrentPatient"] = a => FakeNoahClient.Stub<IPatient>(new Dictionary<string, object> { ["PatientID"] = 7 });
            client.Answers["GetPatientComment"] = a => new Noah4PatientComment { Comment = Encoding.Unicode.GetBytes("Wears glasses") };
            PatientManager patients = new PatientManager();
            patients.Init(client.Api, null);
            CommentBoxControlViewModel comments = new CommentBoxControlViewModel(client.Api, patients, null);

            // The next patient's stored comment has the same text.
            comments.LoadComments();
            comments.LoadComments();
            Assert.False(comments.IsDataUnSaved);
            comments.Comments = "Wears glasses, new aid";

            // Only an edit marked unsaved is written by the save command or on leaving the patient.
            Assert.True(comments.IsDataUnSaved);
        }

        [Fact]
        public void TheLatestAudiogramIsReadIntoASessionForTheChart()
        {
            TAudioSession200 stored = new TAudioSession200();
            stored.ToneTHRAudiogram[0].Curve[0].Freq1 = 1000;
            stored.ToneTHRAudiogram[0].Curve[0].Intensity1 = 35;
            LatestActions latest = new LatestActions();
            latest.Init(CurrentPatient(new[] { Act(1, DataTypes.Audiogram, 200, 1, new byte[3]) },
                                       new[] { Act(2, DataTypes.Audiogram, 200, 2, ParseAudiogramActionData200.EncodeData(stored)) }));
            LatestAudiogramControlViewModel vm = new LatestAudiogramControlViewModel(null);

            vm.LatestAudiogramAction = latest.LatestAudiogramAction;

            Assert.True(vm.CanShowTop);
            Assert.Equal(2, vm.LatestAudiogramAction.ID);
            Assert.Equal(1000, vm.LatestAudiogramActionTAudioSession200.ToneTHRAudiogram[0].Curve[0].Freq1);
            Assert.Equal(35, vm.LatestAudiogramActionTAudioSession200.ToneTHRAudiogram[0].Curve[0].Intensity1);
        }

        [Theory]
        // Another format (no reader) or another data type: the chart gets no session.
        [InlineData(DataTypes.Audiogram, 100)]
        [InlineData(DataTypes.DeviceSelectionLeft, 200)]
        public void OtherAudiogramFormatsAndOtherDataGiveTheChartNoSession(short code, short format)
        {
            TAudioSession200 stored = new TAudioSession200();
            LatestAudiogramControlViewModel vm = new LatestAudiogramControlViewModel(null);
            vm.LatestAudiogramAction = new Action { DataType = new DataType { Code = code, Format = format }, PublicData = ParseAudiogramActionData200.EncodeData(stored) };

            Assert.True(vm.CanShowTop);
            Assert.Null(vm.LatestAudiogramActionTAudioSession200);
        }
    }
}
