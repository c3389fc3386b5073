/*
 * Exposes patient record transfer as a single-instance WCF service and passes each call to a
 * subscriber of the host's delegates. PatientRecordTransfer asks for a record by business system
 * patient ID and returns the record's bytes. PatientRecordReceive hands over received bytes
 * together with location and user, and returns the subscriber's integer. Both wrap their input in
 * a PatientRecordTransferArg, whose PatientRecordInputEnum tells the subscriber which call it is.
 */
using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
namespace NoahWebIntegration
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public partial class NoahPatientRecordTransfer : INoahBusinessPatientRecordTransferInteface
    {
        /// <summary>
        /// With more than one subscriber on a field, the service caller gets only the last
        /// subscriber's result, as with any multicast delegate.
        /// </summary>
        private NOAHBSIntegHost.PatientRecordReceived patientRecordReceivedHandler;
        private NOAHBSIntegHost.PatientRecordTransfer patientRecordTransferHandler;

        public event NOAHBSIntegHost.PatientRecordReceived delPatientRecordRecived
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                patientRecordReceivedHandler += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                patientRecordReceivedHandler -= value;
            }
        }

        public event NOAHBSIntegHost.PatientRecordTransfer delPatientRecordTransfer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                patientRecordTransferHandler += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                patientRecordTransferHandler -= value;
            }
        }

        /// <summary>
        /// The sender handed to the subscriber is this service object, and only the patient ID is
        /// filled in on the arg.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] PatientRecordTransfer(string BusinessSystemPatientId)
        {
            // Null when nobody answers or the patient is unknown.
            return patientRecordTransferHandler == null ? null : patientRecordTransferHandler(this, new PatientRecordTransferArg
            {
                PatientRecordInputEnum = PatientRecordTransferInputEnum.PatientRecordTransfer,
                BusinessSystemPatientId = BusinessSystemPatientId
            });
        }

        /// <summary>
        /// The -1 is told apart from real answers only as long as subscribers themselves never
        /// return -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PatientRecordReceive(string NoahLocation, string BusinessSystemUserId, byte[] patientData)
        {
            // -1 when nobody takes the record.
            return patientRecordReceivedHandler == null ? -1 : patientRecordReceivedHandler(this, new PatientRecordTransferArg
            {
                PatientRecordInputEnum = PatientRecordTransferInputEnum.PatientRecordReceive,
                NoahLocation = NoahLocation,
                BusinessSystemUserId = BusinessSystemUserId,
                patientData = patientData
            });
        }
    }
}
