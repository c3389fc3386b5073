using System;
using System.Net;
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
            // No licence server is known here and none is taken from a setting, so
            // LicenseWEBServerURL stays unset and every licence is refused.
            VerNoReq = typeof(Operating).Assembly.GetName().Version.ToString();
            Status = (int)ResponceStatus.GeneralError;
        }

        private bool GetStatus2(string responce)
        {
            // The answer is "Status,Year,Month,Day,WELVOLIAYear,WELVOLIAMonth,WELVOLIADay,ForcedUpdate,Version";
            // anything else counts as a general error.
            try
            {
                int[] v = Array.ConvertAll(responce.Trim().Split(','), int.Parse);
                Year = v[1]; Month = v[2]; Day = v[3];
                WELVOLIAYear = v[4]; WELVOLIAMonth = v[5]; WELVOLIADay = v[6];
                ForcedUpdateWELVOLIAExpireDate = v[7] != 0;
                Version = v[8];
                Status = v[0];
            }
            catch (Exception)
            {
                Status = (int)ResponceStatus.GeneralError;
            }
            return Status < (int)ResponceStatus.VNRLNRError;
        }

        /// <summary>
        /// Asks the licence server for the status of the serial number. False when no server is
        /// known or answers, or the answer is an error (GeneralError); the licence state itself is
        /// read with IsOK and the others.
        /// </summary>
        public bool GetStatus(int SerialNo)
        {
            SerialNoReq = SerialNo.ToString();
            Status = (int)ResponceStatus.GeneralError;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.QueryString.Add("VerNo", VerNoReq);
                    client.QueryString.Add("SerialNo", SerialNoReq);
                    return GetStatus2(client.DownloadString(LicenseWEBServerURL));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public int RecordStatus()
        {
            return Status;
        }

        public bool IsOK()
        {
            return Status == (int)ResponceStatus.LicenseActive || Status == (int)ResponceStatus.LicenseUpdated;
        }

        public bool IsBlocked()
        {
            return Status == (int)ResponceStatus.LicenseBlocked;
        }

        public bool IsSuspicious()
        {
            return Status == (int)ResponceStatus.LicenseSuspicousWarning;
        }

        public bool IsSuspiciousWithExpireDate()
        {
            return Status == (int)ResponceStatus.LicenseBlockWarning;
        }

        /// <summary>
        /// Null when the server gave no expiry date.
        /// </summary>
        public DateTime? ExipreDate()
        {
            return Year > 0 ? new DateTime(Year, Month, Day) : (DateTime?)null;
        }

        public DateTime? WELVOLIAExipreDate()
        {
            return WELVOLIAYear > 0 ? new DateTime(WELVOLIAYear, WELVOLIAMonth, WELVOLIADay) : (DateTime?)null;
        }

        public bool ForceUpdateWELVOLIAExpireDate()
        {
            return ForcedUpdateWELVOLIAExpireDate;
        }

        private uint[] uia;
    }
}
