using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
namespace NoahWebIntegration
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public partial class NoahPatientRecordTransfer : INoahBusinessPatientRecordTransferInteface
    {
        private NewPatientRecordReceived patientRecordReceivedHandler;
        private NewPatientRecordTransfer patientRecordTransferHandler;

        /// <summary>
        /// The accessors are empty, so subscribing to either event leaves the handler fields null.
        /// </summary>
        public event NewPatientRecordReceived delPatientRecordRecived
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event NewPatientRecordTransfer delPatientRecordTransfer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] PatientRecordTransfer(string BusinessSystemPatientId)
        {
            // Returns null for every patient id, so callers must handle a missing record.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PatientRecordReceive(string NoahLocation, string BusinessSystemUserId, byte[] patientData)
        {
            // Returns 0 without reading patientData, so received records are dropped.
            return 0;
        }
    }
}
