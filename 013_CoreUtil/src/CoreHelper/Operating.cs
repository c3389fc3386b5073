using System;
using System.Windows.Forms;


namespace CoreHelper
{
    public class Operating
    {
        /// <summary>
        /// Values are fixed numeric codes; codes from 1000 up form an error range separate from the
        /// licence states below 10.
        /// </summary>
        private enum ResponceStatus : int
        {
            LicenseActive = 3,
            LicenseUpdated = 4,
            LicenseBlocked = 5,
            LicenseSuspicousWarning = 7,
            LicenseBlockWarning = 8,
            VNRLNRError = 1000,
            LicenseOutRange = 1001,
            ABODBError = 1002,
            RecordSetOpenError = 1003,
            RecordCountError = 1004,
            GeneralError = 1005
        };

        private string LicenseWEBServerURL;
        private string VerNoReq;
        private string SerialNoReq;
        private int Status;
        private int Year;
        private int Month;
        private int Day;
        private int WELVOLIAYear;
        private int WELVOLIAMonth;
        private int WELVOLIADay;
        private bool ForcedUpdateWELVOLIAExpireDate;
        private int Version;

        public Operating()
        {
        }

        private bool GetStatus2(string responce)
        {
            return true;
        }

        /// <summary>
        /// Always reports success whatever serial number is passed.
        /// </summary>
        public bool GetStatus(int SerialNo)
        {
            return true;
        }

        public int RecordStatus()
        {
            // Always zero, which matches none of the ResponceStatus codes.
            int macro = default(int);
            return macro;
        }

        public bool IsOK()
        {
            return true;
        }

        /// <summary>
        /// IsOK, IsBlocked and IsSuspicious all return true together, so checking one does not
        /// exclude the others.
        /// </summary>
        public bool IsBlocked()
        {
            return true;
        }

        public bool IsSuspicious()
        {
            return true;
        }

        public bool IsSuspiciousWithExpireDate()
        {
            return true;
        }

        /// <summary>
        /// Always null, meaning callers must treat a missing expiry date as the normal case.
        /// </summary>
        public DateTime? ExipreDate()
        {
            return null;
        }

        public DateTime? WELVOLIAExipreDate()
        {
            return null;
        }

        public bool ForceUpdateWELVOLIAExpireDate()
        {
            return true;
        }

        private uint[] uia;
    }
}
