using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NOAHBSIntegServerDBCore;

namespace DrameFen
{
    /// <summary>
    /// The inbox of the integration server's database as the archive form reads it.
    /// </summary>
    internal static class InboxData
    {
        internal static List<Int32> SelectIDs(DateTime from, DateTime to)
        {
            return new NoahBSIntegServerDblayer().GetRows(NoahBSIntegServerDblayer.InboxTable, from, to).Rows.Cast<DataRow>().Select(row => Convert.ToInt32(row["ID"])).ToList();
        }

        /// <summary>
        /// The row, when it was last changed before the date; else null.
        /// </summary>
        internal static Inbox SelectById(int id, DateTime before)
        {
            DataRow row = new NoahBSIntegServerDblayer().GetRows(NoahBSIntegServerDblayer.InboxTable, DateTime.MinValue, before).Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt32(r["ID"]) == id);
            return row == null ? null : new Inbox(id, row["INBOXTYPE"] as string, Convert.ToInt32(row["TRANSMISSIONID"]), Convert.ToDateTime(row["LMOD"]),
                Convert.ToBoolean(row["TRIGGER_FLAG"]), row["IMPORT_TYPE"] as string, row["DATA"] as string ?? "");
        }

        internal static void Delete(int id)
        {
            new NoahBSIntegServerDblayer().DeleteRow(NoahBSIntegServerDblayer.InboxTable, id);
        }
    }

    internal static class InboxLogData
    {
        internal static InboxLog[] SelectMultiple(DateTime from, DateTime to)
        {
            return new NoahBSIntegServerDblayer().GetRows(NoahBSIntegServerDblayer.InboxLogTable, from, to).Rows.Cast<DataRow>().Select(ToInboxLog).ToArray();
        }

        internal static List<Int32> SelectIDs(DateTime from, DateTime to)
        {
            return SelectMultiple(from, to).Select(log => log.ID).ToList();
        }

        internal static InboxLog SelectById(int id)
        {
            return SelectMultiple(DateTime.MinValue, DateTime.MaxValue).FirstOrDefault(log => log.ID == id);
        }

        internal static void Delete(int id)
        {
            new NoahBSIntegServerDblayer().DeleteRow(NoahBSIntegServerDblayer.InboxLogTable, id);
        }

        private static InboxLog ToInboxLog(DataRow row)
        {
            return new InboxLog(Convert.ToInt32(row["ID"]), Convert.ToDateTime(row["LMOD"]), row["RETURNCODE"] == DBNull.Value ? 0 : Convert.ToInt32(row["RETURNCODE"]),
                row["STATUS"] as string, row["EXCEPTION"] as string, row["BUSINESSSYSTEMUSERID"] as string, row["BSPATIENTID1"] as string,
                row["BSPATIENTID2"] as string, row["ERRORDATA"] as string, row["IF_INBOXID"] == DBNull.Value ? 0 : Convert.ToInt32(row["IF_INBOXID"]));
        }
    }
}
