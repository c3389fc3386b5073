using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using CommonControlsLibrary.Model;
using CommonControlsLibrary.Tests;
using NoahSystemCS_SharedLib;
using PatientManagerControlsLibrary.Implementation;
using PatientManagerControlsLibrary.ViewModel;
using PatientManagerServer;
using Xunit;

namespace PatientManagerControlsLibrary.Tests
{
    /// <summary>
    /// Patients sent by the back-end system (WELVOLIA) and resolved against the patients here. The
    /// view model is built without its constructor (which starts the dialog's first step on the
    /// WPF dispatcher, absent under Mono); its steps are called as the dialog calls them.
    /// </summary>
    public class ResolutionTests
    {
        private readonly FakeServer server = new FakeServer();

        private PatientResolutionControlViewModel Resolver(Noah4Patient imported)
        {
            var vm = (PatientResolutionControlViewModel)FormatterServices.GetUninitializedObject(typeof(PatientResolutionControlViewModel));
            Set(vm, "_businessApi", server.Api);
            Set(vm, "_currentPatientToImport", new BindablePatientData(new Noah4WELVOLIAPatientActions { Noah4Patient = imported }));
            return vm;
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        private static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
        }

        [Fact]
        public void PatientsWaitingForResolutionAreAskedForOnlyWhileTheBackEndModuleIsOn()
        {
            bool enabled = false;
            var waiting = new List<Noah4WELVOLIAPatientActions> { new Noah4WELVOLIAPatientActions() };
            server.Answer = cmd => cmd.Command == Noah4SystemCommandEnum.IsWELVOLIAEnabled ? enabled : cmd.Command == Noah4SystemCommandEnum.IsResolveNeeded ? (object)true : waiting;
            var welvolia = new GPDPForWELVOLIA(server.Api);

            Assert.False(welvolia.IsResolveNeeded);
            enabled = true;
            // The module's state is asked once, until it is reset.
            Assert.False(welvolia.IsResolveNeeded);
            welvolia.ResetIsWELVOLIAEnabled();
            Assert.True(welvolia.IsResolveNeeded);
            Assert.Same(waiting, welvolia.GetPatientToResolve());

            Assert.Equal(new[] { Noah4SystemCommandEnum.IsWELVOLIAEnabled, Noah4SystemCommandEnum.IsWELVOLIAEnabled, Noah4SystemCommandEnum.IsResolveNeeded, Noah4SystemCommandEnum.GetPatientsToResolve },
                server.Sent.Select(c => c.Command).ToArray());
        }

        [Fact]
        public void TheReloadedListIsAnnouncedWithThePatientsWaiting()
        {
            server.Answer = cmd => cmd.Command == Noah4SystemCommandEnum.GetPatientNumbering ? (object)false
                : cmd.Command == Noah4SystemCommandEnum.GetPatientsToResolve ? new List<Noah4WELVOLIAPatientActions> { new Noah4WELVOLIAPatientActions { Noah4Patient = new Noah4Patient { FirstName = "Anna" } } }
                : null;
            var patientManager = new PatientManager();
            patientManager.Init(server.Api, new Dictionary<int, string>());
            var vm = new PatientsToImportControlViewModel(server.Api, patientManager, new GPDPForWELVOLIA(server.Api));
            int announced = -1;
            vm.PropertyChanged += (sender, e) => announced = e.PropertyName == "Patients" ? vm.Patients.Count : announced;

            // As after a resolve dialog closes.
            Call(vm, "GetPatientsFromWelvoliaDb");

            Assert.Equal(1, announced);
        }

        [Fact]
        public void PatientsOfTheSameNameAreOfferedTheLikeliestFirst()
        {
            var other = new Noah4Patient { ID = 7, FirstName = "Anna", LastName = "Larsen", SSNumber = "111" };
            var sameNumber = new Noah4Patient { ID = 8, FirstName = "Anna", LastName = "Larsen", SSNumber = "222" };
            var otherCase = new Noah4Patient { ID = 9, FirstName = " ANNA ", LastName = "larsen" };
            var otherName = new Noah4Patient { ID = 10, FirstName = "Bo", LastName = "Larsen", SSNumber = "222" };
            server.Answer = cmd => new List<Noah4Patient> { other, sameNumber, otherCase, otherName };
            PatientResolutionControlViewModel vm = Resolver(new Noah4Patient { FirstName = "Anna", LastName = "Larsen", SSNumber = "222", City = "111" });

            Call(vm, "LocateNhaxPatientImportConflicts");

            // Names match regardless of case and surrounding blanks; the same social security
            // number ranks a patient above one without it; the likeliest is preselected.
            Assert.Equal(new[] { 8, 7, 9 }, vm.PatientDetails.Select(p => p.ID).ToArray());
            Assert.Equal(new[] { true, false, false }, vm.PatientDetails.Select(p => p.IsChecked).ToArray());
            var search = (PatientResolveData)server.Sent.Single().Data;
            Assert.Equal(new object[] { Noah4SystemCommandEnum.GetNoah4PatientsToResolve, false, "Anna", "Larsen" },
                new object[] { server.Sent[0].Command, search.SearchBESPID, search.FirstName, search.LastName });
        }

        [Fact]
        public void AResolvedPatientIsStoredWithItsBackEndId()
        {
            server.Answer = cmd => cmd.Command == Noah4SystemCommandEnum.PutPatient ? new Noah4Patient { ID = 8 } : null;
            var patient = new Noah4Patient { ID = 8, FirstName = "Anna", BackEndSystemPatientId = "B-17" };

            Call(Resolver(patient), "PutPatientAndActionsForUpdate", patient, new List<Noah4Action>());

            Assert.Equal(new[] { Noah4SystemCommandEnum.PutPatient, Noah4SystemCommandEnum.UpdatePatientIdBackEndSystemPatientId }, server.Sent.Select(c => c.Command).ToArray());
            Assert.Same(patient, server.Sent[0].Data);
            var update = (Noah4UpdatePatientIdBackEndSystemPatientId)server.Sent[1].Data;
            Assert.Equal(new object[] { 8, "B-17" }, new object[] { update.PatientID, update.BackEndSystemPatientID });
        }
    }
}
