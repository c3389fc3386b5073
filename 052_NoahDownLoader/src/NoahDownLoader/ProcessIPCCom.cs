using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NoahDownLoader
{
    public class ProcessIPCCom
    {
        private System.Runtime.Remoting.Channels.Ipc.IpcChannel ipcCh;

        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool LookupAccountSid([In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            IntPtr sid, [Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder name,
            ref int cbName, StringBuilder referencedDomainName, ref int cbReferencedDomainName, out int use);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool LookupAccountName(
            [In, MarshalAs(UnmanagedType.LPTStr)]string systemName,         // name of local or remote computer
            [In, MarshalAs(UnmanagedType.LPTStr)]string accountName,     // account name to look up
            IntPtr sid, // security identifier
            ref int cbSid,                        // size of security identifier
            StringBuilder referencedDomainName, // domain the account name was found
            ref int cbReferencedDomainName,       // size of domain name buffer
            out int use);       // SID-type indicator

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool ConvertSidToStringSid(
            IntPtr sid,
            [In, Out, MarshalAs(UnmanagedType.LPTStr)] ref string pStringSid);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool ConvertStringSidToSid(
            [In, MarshalAs(UnmanagedType.LPTStr)] string pStringSid,
            ref IntPtr sid);

        public static string GetSIDName(string sid)
        {
            IntPtr SecurityID = IntPtr.Zero;
            bool res;

            if (!ConvertStringSidToSid(sid, ref SecurityID))
            {
                return string.Empty;
            }

            System.Text.StringBuilder name = new System.Text.StringBuilder();
            int cchName = 0;
            System.Text.StringBuilder referencedDomainName = new System.Text.StringBuilder();
            int cchReferencedDomainName = 0;
            int use;

            //query the required buffer sizes
            res = ProcessIPCCom.LookupAccountSid(null, SecurityID, name, ref cchName, referencedDomainName,
                ref cchReferencedDomainName, out use);
            name.EnsureCapacity(cchName + 1);
            referencedDomainName.EnsureCapacity(cchReferencedDomainName + 1);
            res = ProcessIPCCom.LookupAccountSid(null, SecurityID, name, ref cchName, referencedDomainName,
                ref cchReferencedDomainName, out use);

            return name.ToString();
        }

        public static string GetEveryoneSIDName()
        {
            return NoahDownLoadService.EveryoneSIDName();
        }
    }
}
