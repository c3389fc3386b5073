/*
 * Static helpers for the UI. They turn server-connection and version-mismatch failures into
 * numbered, localized messages from Text.GetError, compare and shorten dotted four-part version
 * strings, and do small conversions for ages, genders, error-text pieces, byte buffers, file
 * versions and e-mail addresses. The version path runs from
 * ParseNoahConnectionException(NoahConnectException, ref bool) to IsServerVersionNewer, which
 * picks the message and the update flag, and to GetMajorMinorVersion, which shortens both versions
 * for display. No state is shared except the logger, so the methods can be called in any order.
 */
using PRIVEVEX.Noah.CommonUtil;
using log4net;
using NoahDataInterfaces;
using BusinessSystemExternalControlsLibrary.Implementation;
using System;
using System.Diagnostics;
using System.Net.Mail;

namespace CommonControlsLibrary.Implementation
{
    public class Helper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Helper));

        /// <summary>
        /// Builds "id: text" from the connection-problem entry, or returns an empty string when the
        /// lookup gives no text.
        /// </summary>
        public static string ParseNoahConnectionException(Exception exception)
        {
            string msg;
            int errorID;
            string errorMsg;

            string res = string.Empty;

            Text.GetError("tbServerConnectionProblem", out errorID, out errorMsg, out msg);

            if (msg != null)
                res = errorID.ToString() + ": " + msg;

            return res;
        }

        /// <summary>
        /// Works like the connection variant but uses the entry saying a new module must be
        /// downloaded; an empty result means no text was found.
        /// </summary>
        public static string ParseNoahNewModuleException(Exception exception)
        {
            string msg;
            int errorID;
            string errorMsg;

            string res = string.Empty;

            Text.GetError("tbNewModuleToBeDownlaoded", out errorID, out errorMsg, out msg);
            if (msg != null)
            {
                res = errorID.ToString() + ": " + msg;
            }
            return res;
        }

        private static string GetMajorMinorVersion(string Version)
        {

            string[] splits = Version.Split(new char[] { '.' });
            if (splits.Length != 4)
            {
                log.ErrorFormat("Helper.VersionMajorMinor: Illegal version format {0}", Version);
                return Version;
            }

            return splits[0] + "." + splits[1];
        }

        /// <summary>
        /// Sets update to true only when the server's major.minor is ahead of the client's. Returns
        /// "id errorMsg. text", where {0} in the text is the client and {1} the server major.minor
        /// version.
        /// </summary>
        public static string ParseNoahConnectionException(NoahConnectException exception, ref bool update)
        {
            string exceptionMsg = exception.Message;
            string serverVersion;
            string clientVersion;
            string msg;
            int errorID;
            string errorMsg;

            int prefixClose = exceptionMsg.IndexOf(')');
            prefixClose++;
            exceptionMsg = exceptionMsg.Substring(prefixClose);
            exceptionMsg = exceptionMsg.Trim();
            exceptionMsg = exceptionMsg.Substring(0, exceptionMsg.IndexOf(','));
            string[] splitteds = exceptionMsg.Split(new char[] { '/' });
            serverVersion = splitteds[0];
            clientVersion = splitteds[1];

            if (IsServerVersionNewer(serverVersion, clientVersion))
            {
                update = true;
                Text.GetError("tbServerClientMismatchWithOutUpgrade", out errorID, out errorMsg, out msg);
            }
            else
            {
                update = false;
                Text.GetError("tbServerClientMismatchServer", out errorID, out errorMsg, out msg);
            }

            string res = errorID.ToString() + " " + errorMsg + ". " + string.Format(msg, GetMajorMinorVersion(clientVersion), GetMajorMinorVersion(serverVersion));

            // The guard keeps the arguments from being formatted while debug logging is off.
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Helper.ParseNoahConnectionException: Message: errorID {0}, errorMsg: {1}, clientversion: {2}, serverversion: {3}",
                    errorID, msg, clientVersion, serverVersion);
            }

            return res;
        }

        public static string GetTextForProgressBar(string resNameResId)
        {
            return Text.Get(resNameResId);
        }

        public static int GetVersionNofromString(string versionNo)
        {
            int result = 0;
            int i = 0;
            if (versionNo == null)
                return result;

            string[] splits = versionNo.Split(new char[] { '.' }, 4); // We are ignoring  last 



            int count = 0;
            foreach (string split in splits)
            {
                if (Int32.TryParse(split, out i))
                    result = result + i;
                count++;
                if (count == 3)
                    break;
            }

            return result;
        }


        /// <summary>
        /// Gets a value indicating whether the server version is newer than the client version.
        /// </summary>
        /// <param name="serverVersion">The version received from server</param>
        /// <returns>True if server version is newer than the client version, false otherwise.</returns>
        private static bool IsServerVersionNewer(string serverVersion, string clientVersion)
        {
            int sVersion_1;
            int sVersion_2;
            string[] sSplits = serverVersion.Split(new char[] { '.' });
            string[] cSplits = clientVersion.Split(new char[] { '.' });

            // Generalized based on comparing only major and minor numbers.
            if (sSplits.Length < 4 || !Int32.TryParse(sSplits[0], out sVersion_1) || !Int32.TryParse(sSplits[1], out sVersion_2))
            {
                log.ErrorFormat("Program.IsServerVersionNewer: Illegal server version format {0}", serverVersion);
                return false;
            }
            
            int cVersion_1;
            int cVersion_2;
            if (cSplits.Length < 4 || !Int32.TryParse(cSplits[0], out cVersion_1) || !Int32.TryParse(cSplits[1], out cVersion_2))
            {
                log.ErrorFormat("Program.IsServerVersionNewer: Illegal client version format {0}", clientVersion);
                return false;
            }



            return (sVersion_1 > cVersion_1) || (sVersion_1 == cVersion_1 && sVersion_2 > cVersion_2);
        }

        public static int CalculateAge(DateTime birthDate)
        {
            var today = DateTime.Today;

            var age = today.Year - birthDate.Year;

            // Subtracts one when this year's birthday has not come yet: someone born on 15 June is
            // one year younger on 14 June than the year difference says. A 29 February birthday
            // counts as reached on 1 March in non-leap years.
            if (today.Month < birthDate.Month || (today.Month == birthDate.Month && today.Day < birthDate.Day))
                age--;
            return age;
        }

        public static string GetTxtBlockFromErrorMessage(string errmsg)
        {
            // Splits at the first '|' only, so "A|B|C" returns "B|C" and text without '|' comes
            // back whole; a null argument throws.
            string[] splits = errmsg.Split("|".ToCharArray(), 2);
            if (splits.Length > 0)
                return splits[splits.Length - 1];
            return null;
        }

        public static string GetGender(short sex)
        {
            
            string gender = string.Empty;
            // 1 and 2 map to localized resource texts; 0 and every other value give the empty
            // string.
            switch (sex)
            {
                case 0: //unknown
                    gender = string.Empty;
                    break;
                case 1: //male
                    gender = DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldMale");
                    break;
                case 2: //female
                    gender = DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldFemale");
                    break;
            }
            return gender;
        }


        /// <summary>
        /// Converts a byte array to string between stated indexes
        /// </summary>
        /// <param name="bytes">the byte to be converted</param>
        /// <param name="startIndex">start index</param>
        /// <param name="endIndex">end index</param>
        /// <returns>a string which is the concatenation of character represention in unicode of the bytes between the indexes</returns>
        public static string ByteArrayToString(byte[] bytes, int startIndex, int endIndex)
        {
            string res = string.Empty;
            // endIndex is inclusive and must be below bytes.Length. A startIndex past the end
            // returns an empty string.
            if (bytes.Length < startIndex) return "";
            for (int i = startIndex; i <= endIndex; i++)
            {
                char chr = System.Convert.ToChar(bytes[i]);
                // A zero byte ends the text, so bytes after it are never read; each earlier byte
                // becomes the char with the same code.
                if (chr == (char)0)
                    break;
                res += chr;
            }
            return res;
        }


        /// <summary>
        /// Gets file version
        /// </summary>
        /// <param name="fileName">complete file path</param>
        /// <returns>file version number in X.X.X.X format</returns>
        public static string GetFileVersion(string fileName)
        {
            // Failures from FileVersionInfo, such as a missing file, are logged and rethrown, so
            // callers still see them.
            try
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(fileName);
                return fvi != null ? fvi.FileVersion : string.Empty;
            }
            catch (Exception ex)
            {
                log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel::GetFileVersion()" + ex);
                throw;
            }
        }

        /// <summary>
        /// Verifies email format
        /// </summary>
        /// <param name="email">email to be verified</param>
        /// <returns>true if vrified false if not</returns>
        public static bool IsValidEmail(string email)
        {
            // Valid here means the MailAddress constructor accepts the text; null, empty or
            // malformed input makes it throw, and any exception gives false.
            try
            {
                var addr = new MailAddress(email);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
