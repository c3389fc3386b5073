/*
 * Reads disk drive and baseboard serial numbers through WMI and folds each one into an int with
 * StringToInt. It then compares those ints with values passed in. HWCheckVer1 keeps the hashed
 * serial of every instance in lists, and its Verify looks for a match there. HWCheck keeps only
 * one value per hardware class. In both classes GetInfo must run before Verify, because Verify
 * only compares with what GetInfo stored, and GetInfo reports true only when both kinds of serial
 * were obtained.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace NoahL
{
    public class HWCheckVer1
    {
        /// <summary>
        /// Hashed serials of each Win32_DiskDrive instance, appended by GetInfo; a second GetInfo
        /// call appends again without clearing the list.
        /// </summary>
        private List<int> DiskDrives = new List<int>();
        private List<int> MainBoards = new List<int>();
        /// <summary>
        /// Each character is cut to its low byte, shifted left by (i % 26) / 2 bits (0 to 12, with
        /// the pattern repeating every 26 characters), inverted at odd positions and XORed into the
        /// result. For "AB": 65 first, then ~66 = -67, and 65 ^ -67 = -4. An empty string gives 0.
        /// </summary>
        public static int StringToInt(string Str)
        {
            int len = Str.Length;
            int ValueInt = 0;
            byte[] Byte = new byte[Str.Length];
            for (int i = 0; i < len; i++) Byte[i] = (byte)Str[i];
            for (int i = 0; i < len; i++)
            {
                int t = (Byte[i] << ((i % 26) / 2));
                if (i % 2 == 1) t = (~t);
                ValueInt = ValueInt ^ t;
            }
            return ValueInt;
        }
        private bool GetInfo()
        {
            bool retVal = false;
            #region DiskDrives
            try
            {
                ManagementClass mc = new ManagementClass("Win32_DiskDrive");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    // A null SerialNumber makes ToString throw; the empty catch below then ends
                    // the loop, so drives listed after it are not added.
                    string Str = mo["SerialNumber"].ToString();
                    DiskDrives.Add(StringToInt(Str));
                }
            }
            catch { }
            #endregion
            #region MainBoards
            try
            {
                ManagementClass mc = new ManagementClass("Win32_BaseBoard");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    string Str = mo["SerialNumber"].ToString();
                    MainBoards.Add(StringToInt(Str));
                }
            }
            catch { }
            #endregion
            // Succeeds only when at least one serial of each kind was read.
            if (DiskDrives.Count != 0 && MainBoards.Count != 0) retVal = true;

            return retVal;
        }


        private string Found(bool Found)
        {
            return (Found) ? "Found!" : "Not Found!";
        }
        private string IntListToString(List<int> il)
        {
            string ret = "[";
            foreach (int i in il) ret += " " + i.ToString();
            ret += "]";
            return ret;
        }

        /// <summary>
        /// Only the drive and board arguments decide the result. List.Find returns the matching
        /// value, or 0 when nothing matches, so an argument of 0 never counts as found.
        /// </summary>
        internal bool Verify(int DriveSerialNumber, int MACAddress, int MainBoardID, int KeyBoardID)
        {


            bool DSN = false, EA = false, MBI = false, KBI = false;
            if (DiskDrives.Find(x => x == DriveSerialNumber) != 0) DSN = true;
            if (MainBoards.Find(x => x == MainBoardID) != 0) MBI = true;

         
            return (DSN == true && MBI == true);
        }
    }
    /// <summary>
    /// Holds one hashed serial per hardware class, taken from the last instance WMI lists, for
    /// GetInfo to report and Verify to compare.
    /// </summary>
    public class HWCheck
    {
        int DiskDriveSerialNo;
        int MainBoardSerialNo;
        public HWCheck()
        {
            DiskDriveSerialNo = 0;
            MainBoardSerialNo = 0;
        }
        public bool GetInfo(out int diskDriveSrialNo, out int mainBoardSerialNo)
        {
            bool retVal = false;
            #region DiskDrives
            try
            {
                ManagementClass mc = new ManagementClass("Win32_DiskDrive");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    string Str = mo["SerialNumber"].ToString();
                    // Each instance overwrites the field, so with several drives the last one
                    // listed is kept; the serial is trimmed before hashing, unlike in HWCheckVer1.
                    DiskDriveSerialNo = HWCheckVer1.StringToInt(Str.Trim());
                }
            }
            catch { }
            #endregion
            #region MainBoards
            try
            {
                ManagementClass mc = new ManagementClass("Win32_BaseBoard");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    string Str = mo["SerialNumber"].ToString();
                    MainBoardSerialNo = HWCheckVer1.StringToInt(Str.Trim());
                }
            }
            catch { }
            #endregion
            // A hash of 0, whether from an empty serial or from no instance at all, counts as not
            // obtained.
            if (DiskDriveSerialNo != 0 && MainBoardSerialNo != 0) retVal = true;
            diskDriveSrialNo = DiskDriveSerialNo;
            mainBoardSerialNo = MainBoardSerialNo;
            return retVal;
        }

        /// <summary>
        /// Compares with the values stored by the last GetInfo; before any GetInfo both stored
        /// values are 0, as set by the constructor.
        /// </summary>
        public bool Verify(int diskDriveSerialNo, int mainBoardSerialNo)
        {
            bool DDSN = false, MBsn = false;
            if (this.DiskDriveSerialNo == diskDriveSerialNo) DDSN = true;
            if (this.MainBoardSerialNo == mainBoardSerialNo) MBsn = true;
            return (DDSN == true && MBsn == true);
        }
    }
}
