/*
 * Drives the licensing library through P/Invoke. Initialize first decrypts any packed licence
 * bundle at Globals.LicenseLocation into L1.lic, L2.lic and so on beside it. For demo versions it
 * then finds the first .lic file the library accepts, passes it to Encrypt, opens it again with
 * the shared password and copies its variables into MainForm.licenseInfo through SetProperties.
 * lfhandle holds the library's open handle for every getter. lfPath is a marker file in the temp
 * folder that makes Initialize refuse to start, and the lfAccess mutex is waited on and released
 * around its creation and removal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using System.Threading;
using VelnelinDataObjects;
using velnelin.thickclient.integrationserver;

namespace DrameFen
{
    internal partial class LicensMgr
    {
        /// <summary>
        /// Guards the marker file. Waits and releases are spread across Initialize and
        /// SetProperties, so they must pair up along each path.
        /// </summary>
        private readonly Mutex lfAccess = new Mutex();
        public VelnelinDataObjects.LicenseInfo licenseinfo = new VelnelinDataObjects.LicenseInfo();
        /// <summary>
        /// Handle from pp_eztrial1. Every getter passes it to the library, and Uninitialize resets
        /// it to 0.
        /// </summary>
        private int lfhandle = 0;
        /// <summary>
        /// Path of the .lic file the library accepted. While it is empty, Initialize ends with "No
        /// licence".
        /// </summary>
        private String welvoliaLFFilepath = String.Empty;
        private String welvoliaDemoLFFilepath = String.Empty;

        /// <summary>
        /// Marker file in the user's temp folder. If it exists when Initialize starts, startup
        /// stops with an exception.
        /// </summary>
        public static String lfPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(),"lfaccess.private");

            #region External functions

        /// <summary>
        /// Opens a licence file with a password. A return of 0 is treated as success, and the error
        /// code and handle come back through the ref arguments.
        /// </summary>
        [DllImport("keylib32v3.dll", EntryPoint = "pp_eztrial1")]
        private static extern int pp_eztrial1(
        String filename, String password, ref int errorcode, ref int lfhandle);

        [DllImport("keylib32v3.dll", EntryPoint = "pp_lfclose")]
        private static extern int pp_lfclose(int handle);

        [DllImport("keylib32v3.dll", EntryPoint = "pp_expired")]
        public static extern int pp_expired(int handle);

        [DllImport("keylib32v3.dll", EntryPoint = "pp_valdate")]
        public static extern int pp_valdate(int handle);

        [DllImport("keylib32v3.dll", EntryPoint = "pp_daysleft")]
        public static extern int pp_daysleft(int handle, ref int daysLeft);

        /// <summary>
        /// Fills buffer with a text variable; GetString passes a 1024-character StringBuilder.
        /// </summary>
        [DllImport("keylib32v3.dll", EntryPoint = "pp_getvarchar")]
        private static extern int pp_getvarchar(int handle, int varNo,
        [MarshalAs(UnmanagedType.LPStr)] StringBuilder buffer);

        [DllImport("keylib32v3.dll", EntryPoint = "pp_getvarnum")]
        private static extern int pp_getvarnum(int handle, int varNo, ref int value);

        /// <summary>
        /// Returns a date as three ref values, which GetDate interprets.
        /// </summary>
        [DllImport("keylib32v3.dll", EntryPoint = "pp_getvardate")]
        private static extern int pp_getvardate(int handle, int varNo,
        ref int monthHours, ref int dayMinutes, ref int yearSeconds);
        #endregion

        #region Construtors
        internal LicensMgr()
        {                      
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// For a demo version, the local licence file is passed to Decrypt and deleted before the
        /// handle is closed and the marker removed. Afterwards isLicensed is false and lfhandle is
        /// 0.
        /// </summary>
        private void Uninitialize()
        {
            if (licenseinfo.DemoVersion == true)
            {
                if (!String.IsNullOrEmpty(welvoliaLFFilepath) && File.Exists(welvoliaLFFilepath) == true)
                {
                    try
                    {
                        Decrypt(welvoliaLFFilepath, MainForm.licenseInfo.SharedPassword);
                        File.Delete(welvoliaLFFilepath);
                    }
                    catch (Exception)
                    {
                        throw (new Exception(
                            "Failed to remove local license file."));
                    }
                }
            }
            

		    pp_lfclose(lfhandle);

		    try
            {
                File.Delete(lfPath);
     		}
		    catch(Exception)
            {
                throw (new Exception(
                    "Failed to remove temporaty license cache access file."));
            }

            lfhandle = 0;
            MainForm.isLicensed = false;

        
        }

        /// <summary>
        /// True only while the library reports more than zero days left.
        /// </summary>
        private Boolean IsValidEvenEZreturnsExpired()
        {
            if (daysleft() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Unpacks the bundle, acquires the licence and fills MainForm.licenseInfo. It returns
        /// normally only when a licence file was found and the second open returned 0. Every other
        /// path throws, including expired or bad keys after SetProperties has run.
        /// </summary>
        internal void Initialize()
        {

            String licenceLocation = Globals.LicenseLocation;
            // The bundle is a sequence of records, each an Int32 length followed by that many
            // encrypted bytes, and a length of 0 or less ends it. For example, lengths 32, 48 and
            // 0 give L1.lic and L2.lic. A record that fails to decrypt is logged and skipped
            // without using up a number.
            if (!String.IsNullOrEmpty(licenceLocation) && File.Exists(licenceLocation) == true)
            {
                try
                {
                     String licenceLocationdir = System.IO.Path.GetDirectoryName(licenceLocation);
                     
                     byte[] salt = new byte[16];
                     string password = MainForm.licenseInfo.SharedPassword;

                     System.IO.StreamReader steam = new System.IO.StreamReader(licenceLocation);
                     System.IO.BinaryReader reader = new System.IO.BinaryReader(steam.BaseStream);

                     int intCount = reader.ReadInt32();
                     int pos = 0;
                     while (intCount > 0)
                     {
                         byte[] licenceKey = reader.ReadBytes(intCount);
                         intCount = reader.ReadInt32();

                         using (RijndaelManaged rijAlg = new RijndaelManaged())
                         {
                             //Set key and IV
                             Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, salt);
                             // Key and IV come from the same Rfc2898DeriveBytes stream, key first.
                             // With the default 256-bit key and 128-bit block, that is 32 bytes
                             // for the key and the next 16 for the IV.
                             rijAlg.Key = key.GetBytes(rijAlg.KeySize / 8);
                             rijAlg.IV = key.GetBytes(rijAlg.BlockSize / 8);

                             //Decrypt the message
                             using (MemoryStream msDecrypt = new MemoryStream(licenceKey))
                             {
                                 using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, rijAlg.CreateDecryptor(), CryptoStreamMode.Read))
                                 {
                                     try
                                     {
                                         using (MemoryStream msPlain = new MemoryStream())
                                         {
                                             csDecrypt.CopyTo(msPlain);

                                             // Plaintext files are written next to the bundle and
                                             // overwrite earlier files of the same name.
                                             System.IO.File.WriteAllBytes(System.IO.Path.Combine(licenceLocationdir, "L" + (++pos).ToString() + ".lic"), msPlain.ToArray());
                                         }
                                     }
                                     catch (Exception e)
                                     {
                                         Debug.WriteLine(e.ToString());
                                     }
                                 }
                             }
                         }
                     }

                     reader.Close();
                     steam.Close();
                }
                catch (System.Exception e)
                {
                    // Any failure while reading the bundle is only logged. Files already written
                    // stay, and the licence search below still runs.
                    Debug.WriteLine(e.ToString());
                }
            }
            

            // An existing marker file stops Initialize before the mutex is taken.
            if (File.Exists(lfPath))
            {
                throw(new Exception(
                    "Failed to acquire lock for licence information."));
            }

            lfAccess.WaitOne();

            bool _isDemoFautyKey = false;

            // Only demo versions search the folder. For any other version welvoliaLFFilepath keeps
            // its earlier value, which is empty on a first call.
            if (MainForm.licenseInfo.DemoVersion == true)
            {
                // The licence folder is the one the licence bundle is unpacked into. GetFiles throws
                // DirectoryNotFoundException when this folder is missing.
                String currentLicenseFileFilepath = System.IO.Path.GetDirectoryName(Globals.LicenseLocation);
                System.IO.DirectoryInfo dirInfo = new DirectoryInfo(currentLicenseFileFilepath);

                if (dirInfo.GetFiles() != null)
                {

                    foreach (FileInfo file in dirInfo.GetFiles())
                    {
                        // The extension match is case-sensitive, so only names ending exactly in
                        // ".lic" are tried, in the order GetFiles returns them.
                        if (file.Extension.Equals(".lic"))
                        {
                            VelnelinDataObjects.LicenseInfoManager nsclicenseinfo = new VelnelinDataObjects.LicenseInfoManager();
                            int output = 0;
                           
                            int res;

                            // Each candidate is opened with the SPassword value that
                            // LicenseInfoManager reads from the file. The first file giving 0 is
                            // kept. An evaluation-expired result stops the search and marks the
                            // key as expired.
                            if ((res = Eztrial1(file.FullName, nsclicenseinfo.GetPropertyString(file.FullName, "SPassword"), ref output)) == 0)
                            {
                                welvoliaLFFilepath = file.FullName;
                                break;
                            }
                            else
                            {
                                Debug.WriteLine(PPERRCODE.GetPPERRCodeErrorString(res));
                                if (res == PPERRCODE.PPERR_EVALEXPIRE)
                                {
                                    _isDemoFautyKey = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (!String.IsNullOrEmpty(welvoliaLFFilepath) && File.Exists(welvoliaLFFilepath) == true)
            {
                try
                {
                    // Encrypt gets the accepted file and the shared password before the marker is
                    // created.
                    Encrypt(welvoliaLFFilepath, MainForm.licenseInfo.SharedPassword);
                }
                catch (Exception)
                {
                    throw (new Exception(
                        "Failed to secure local license file."));
                }

                // Creates the empty marker with no sharing while the mutex is held, then releases
                // the mutex.
                FileStream fs = File.Open(lfPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                fs.Close();

                lfAccess.ReleaseMutex();

                int errorCode = PPERRCODE.PPERR_NOERROR;

                int rslt = 0;

                // The file is opened a second time, now with the shared password. An expired key
                // skips this call and is reported as PPERR_EVALEXPIRE.
                if (_isDemoFautyKey == false)
                {
                    rslt = Eztrial1(welvoliaLFFilepath, MainForm.licenseInfo.SharedPassword, ref errorCode);
                }
                else
                {
                    rslt = errorCode = PPERRCODE.PPERR_EVALEXPIRE;
                    SetProperties();
                    MainForm.isLicensed = false;
                }

                // SetProperties reads LicenseActive as it was before this call, so it fills the
                // real values only if the flag was already true. Both flags are set to true
                // afterwards.
                if (rslt == 0)
                {
                    SetProperties();
                    MainForm.isLicensed = true;
                    MainForm.licenseInfo.LicenseActive = true;
                }
                else
                {
                    // A bad key leaves the earlier licence properties untouched. Any other error
                    // refreshes them while LicenseActive is still unchanged, then marks the
                    // licence inactive.
                    if (errorCode != PPERRCODE.PPERR_BADKEY)
                    {
                        SetProperties();
                        MainForm.isLicensed = false;
                        MainForm.licenseInfo.LicenseActive = false;
                    }

                    // For a key-date error, a Demo licence only waits on the mutex and deletes the
                    // marker before the general exception below. Other licence types recreate the
                    // marker, close the handle, release the mutex, delete the marker and throw a
                    // message naming the mismatched setting.
                    if (errorCode == PPERRCODE.PPERR_BADKEYDATE)
                    {
                        if (MainForm.licenseInfo.LicenseType == VelnelinDataObjects.LicenseType.Demo)         
                        {
                            lfAccess.WaitOne();

                            try
                            {
                                File.Delete(lfPath);
                            }
                            catch (Exception)
                            {
                                throw (new Exception(
                                    "Failed to remove temporaty license cache access file."));
                            }
                        }
                        else
                        {
                            FileStream fs1 = File.Open(lfPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                            fs1.Close();


                            if (pp_lfclose(lfhandle) != 0)
                            {
                                throw (new Exception(
                                    "Closding the license file broke."));
                            }

                            lfAccess.ReleaseMutex();

                            try
                            {
                                File.Delete(lfPath);
                            }
                            catch (Exception)
                            {
                                throw (new Exception(
                                    "Failed to remove temporaty license cache access file."));
                            }

                            lfhandle = 0;


                            throw (new Exception(
                                    "Failed to start Z8 because " + (licenseinfo.DemoVersion ? "SharedPssword" : "PassWord") + " in the configuration file Z8 " +
                                    " does not match the " + (licenseinfo.DemoVersion ? "Evaluation Term" : "Expiration Date") + " the key."));
                        }                
                    }
                  
                    // Every failed open that reaches this point ends with the library's message
                    // for the error code.
                    throw (new Exception(
                       PPERRCODE.GetPPERRCodeErrorString(errorCode)));
                }
                return;
            }
            throw (new Exception("No licence"));
        }

        /// <summary>
        /// When LicenseActive is true, copies the library's variables into MainForm.licenseInfo.
        /// Otherwise it blanks them and sets the alarm to Expired. The licence type read from the
        /// library chooses which date, server and password variables apply, and any type other than
        /// Demo or Enterprise throws.
        /// </summary>
        private void SetProperties()
        {
            if (MainForm.licenseInfo.LicenseActive == true)
            {
                MainForm.licenseInfo.LicenseOwner = GetString(PP_VAR_CHAR.PP_VARCHAR_CUSTCODE);
                // The numeric variable is cast straight to LicenseType, so the licence must store
                // one of that enum's values.
                MainForm.licenseInfo.LicenseType = (VelnelinDataObjects.LicenseType)GetValue(PP_VAR_NUM.PP_VARNUM_FLOAT_NAMEDEF);
       
                switch (MainForm.licenseInfo.LicenseType)
                {
                    case VelnelinDataObjects.LicenseType.Demo:
                        // The handle is closed here only for a non-demo version, after the marker
                        // is removed. A demo version instead records the file location and
                        // releases the mutex.
                        if (licenseinfo.DemoVersion == false)
                        {
                            lfAccess.WaitOne();
                            try
                            {
                                File.Delete(lfPath);
                            }
                            catch (Exception)
                            {
                                throw (new Exception(
                                    "Failed to remove temporaty license cache access file."));
                            }
                           
                            if (pp_lfclose(lfhandle) != 0)
                            {
                                throw (new Exception(
                                    "Closding the license file broke."));
                            }
                        }
                        else
                        {
                             MainForm.licenseInfo.LicensLocation = welvoliaLFFilepath;
                             lfAccess.ReleaseMutex();
                        }
                        MainForm.licenseInfo.LicenseExpiration = GetDate(PP_VAR_DATE.PP_VARDATE_EXPEVAL);
                        MainForm.licenseInfo.LicenseServer = GetString(PP_VAR_CHAR.PP_VARCHAR_EVALCODE);
                        MainForm.licenseInfo.SharedPassword = GetString(PP_VAR_CHAR.PP_VARCHAR_KEYNAME);
                        break;
                    case VelnelinDataObjects.LicenseType.Enterprise:                        
                        // Enterprise removes the marker and closes the handle, then reads its
                        // variables and sets Globals.LicenseLocation to the marker path.
                        lfAccess.WaitOne();

                        try
                        {
                            File.Delete(lfPath);
                        }
                        catch (Exception)
                        {
                            throw (new Exception(
                                "Failed to remove temporaty license cache access file."));
                        }

                        if (pp_lfclose(lfhandle) != 0)
                        {
                            throw (new Exception(
                                "Closding the license file broke."));
                        }
                        MainForm.licenseInfo.LicenseExpiration = GetDate(PP_VAR_DATE.PP_VARDATE_EXPEV);
                        MainForm.licenseInfo.LicenseServer = GetString(PP_VAR_CHAR.PP_VARCHAR_SSCODE);
                        MainForm.licenseInfo.SharedPassword = GetString(PP_VAR_CHAR.PP_VARCHAR_KEYPW);
                        Globals.LicenseLocation = lfPath;
                        break;
                    default:
                        throw (new Exception("Licence Expiration properý not set in properly."));
                }

                MainForm.licenseInfo.Product = GetString(PP_VAR_CHAR.PP_VARCHAR_PROD);
                MainForm.licenseInfo.ModuleCode = GetString(PP_VAR_CHAR.PP_VARCHAR_MODCODE);       
      
                // daysLeft keeps the absolute value for the messages, while the sign tests below
                // call daysleft() again. For example, -5 days gives "expired 5 days ago" and the
                // Expired alarm.
                int daysLeft = daysleft();

                if (daysLeft < 0)
                {
                    daysLeft = -daysLeft;
                }

                switch (MainForm.licenseInfo.LicenseType)
                {
                    case VelnelinDataObjects.LicenseType.Demo:

                        if (daysleft() >= 0)
                        {
                            MainForm.licenseInfo.LicenseMessage = String.Format(
                                "You have {0} days left in your Demo license.",
                                daysLeft
                                );
                        }
                        else
                        {
                            MainForm.licenseInfo.LicenseMessage = String.Format(
                                "Your Demo license expired {0} days ago."
                                +" Current version can be used for interface development and testing, " +
                                "however it cannot support any production activity. Please contact VELNELIN Systems to upgrade your license."
                                ,
                                 daysLeft
                                );
                        }
                        break;
                    case VelnelinDataObjects.LicenseType.Enterprise:

                        if (daysleft() >= 0)
                        {
                            MainForm.licenseInfo.LicenseMessage = String.Format(
                                @"You have {0} days left in your Enterprise license. Please contact VELNELIN for further renewal information.",
                                daysLeft
                                );
                        }
                        else
                        {
                            MainForm.licenseInfo.LicenseMessage = String.Format(
                                "Your Enterprise license expired {0} days ago."
                                +" Please update your license. Please contact VELNELIN Systems Corporation for support.",
                                daysLeft
                                );
                        }

                        break;
                    default:
                        throw (new Exception("Licence Expiration properý not set in properly."));

                }

                // Alarm bands: 0 to 12 days gives LastDate, 13 to 30 gives RepeatAlarm, above 30
                // gives NoAlarm, and negative gives Expired. For example, 20 days gives
                // RepeatAlarm.
                if (daysleft() >= 0)
                {
                    if (daysLeft <= 12)
                    {
                        MainForm.licenseInfo.ExpirationAlarm = LicenseAlarm.LastDate;
                    }
                    else if (daysLeft <= 30)
                    {
                        MainForm.licenseInfo.ExpirationAlarm = LicenseAlarm.RepeatAlarm;
                    }
                    else
                        MainForm.licenseInfo.ExpirationAlarm = LicenseAlarm.NoAlarm;
                }
                else
                    MainForm.licenseInfo.ExpirationAlarm = LicenseAlarm.Expired;

            }
            else
            {
                // With an inactive licence all text values are blanked and expiration is set to
                // today. LicenseType and LicenseMessage keep their previous values.
                MainForm.licenseInfo.LicenseOwner = "";
                MainForm.licenseInfo.ModuleCode = "";
                MainForm.licenseInfo.Product = "";
                MainForm.licenseInfo.LicenseServer = "";
                MainForm.licenseInfo.SharedPassword = "";
                MainForm.licenseInfo.LicenseExpiration = DateTime.Today;
                MainForm.licenseInfo.ExpirationAlarm = LicenseAlarm.Expired;
            }
        }

        #region Private Method
        
        /// <summary>
        /// Removes every access rule for the Everyone account from the marker file's ACL. lfPath
        /// must exist, or GetAccessControl throws.
        /// </summary>
        private void RemoveEveryoneAclAddedByLicenseSystem()
        {
            FileInfo fileInfo = new FileInfo(lfPath);
            FileSecurity accessControl = fileInfo.GetAccessControl();
            accessControl.PurgeAccessRules(new NTAccount("Everyone"));
            fileInfo.SetAccessControl(accessControl);
        }


        /// <summary>
        /// Stores the library's handle in lfhandle and replaces any previous one, so each candidate
        /// tried during the search overwrites it.
        /// </summary>
        private int Eztrial1(String demoLFFilepath, String passWord, ref int errorCode)
        {
            return pp_eztrial1(demoLFFilepath, passWord, ref errorCode, ref lfhandle);
        }

        /// <summary>
        /// Only the no-handle and buffer-overflow codes throw. Any other code returns whatever text
        /// the buffer holds.
        /// </summary>
        internal String GetString(PP_VAR_CHAR varNo)
        {
            var buffer = new StringBuilder(1024);

            int returnCode = pp_getvarchar(lfhandle, (int)varNo, buffer);

            if (returnCode == PPERRCODE.PPERR_NOHANDLE || returnCode == PPERRCODE.PPERR_BUFFEROVERFILL)
            {
                throw (new Exception(PPERRCODE.GetPPERRCodeErrorString(returnCode)));
            }

            return buffer.ToString();
       }

        /// <summary>
        /// Follows the same error rule as GetString; the value stays 0 when the library does not
        /// write it.
        /// </summary>
        internal Int32 GetValue(PP_VAR_NUM varNo)
        {
            Int32 value = 0;

            int returnCode = pp_getvarnum(lfhandle, (Int32)varNo, ref value);

            if (returnCode == PPERRCODE.PPERR_NOHANDLE || returnCode == PPERRCODE.PPERR_BUFFEROVERFILL)
            {
                throw (new Exception(PPERRCODE.GetPPERRCodeErrorString(returnCode)));
            }

            return value;
        }

		
        /// <summary>
        /// Starts from a fixed base time. A year value of 0 or less is added to it as seconds,
        /// while a positive year replaces it with today. Non-positive month and day values are then
        /// added as hours and minutes, and positive ones are ignored. For example, y 5, m 3, d 10
        /// returns today at midnight, and y 0, m -2, d 0 returns the base time minus two hours.
        /// </summary>
        internal DateTime GetDate(PP_VAR_DATE varNo)
        {

            DateTime ourListenerStartTime = new DateTime(1990, 1, 1, 1, 0, 0, 0);
            Int32 m = 0, d = 0, y = 0;

            Int32 returnCode = pp_getvardate(lfhandle, (Int32)varNo, ref m, ref d, ref y);

            if (returnCode == PPERRCODE.PPERR_NOHANDLE || returnCode == PPERRCODE.PPERR_BUFFEROVERFILL)
            {
                throw (new Exception(PPERRCODE.GetPPERRCodeErrorString(returnCode)));
            }

            if (y <= 0)
            {
                ourListenerStartTime = ourListenerStartTime.AddSeconds(y);
            }
            else
            {
                ourListenerStartTime = DateTime.Today;
            }

            if (m <= 0)
            {
                ourListenerStartTime = ourListenerStartTime.AddHours(m);
            }

            if (d <= 0)
            {
                ourListenerStartTime = ourListenerStartTime.AddMinutes(d);
            }

            return ourListenerStartTime;
        }

        /// <summary>
        /// Returns the library's expired result for the current handle unchanged.
        /// </summary>
        internal Int32 expired()
        {
                return pp_expired(lfhandle);
        }

        /// <summary>
        /// The library's return code is ignored, and days stays 0 if nothing is written. That 0
        /// counts as not valid in IsValidEvenEZreturnsExpired and falls in the 0-to-12 alarm band
        /// in SetProperties.
        /// </summary>
        internal Int32 daysleft()
        {
            Int32 days = 0;
            pp_daysleft(lfhandle, ref days);
            return days;
        }

        internal Int32 valdate()
        {
            return pp_valdate(lfhandle);
        }

        #endregion
    }
}
