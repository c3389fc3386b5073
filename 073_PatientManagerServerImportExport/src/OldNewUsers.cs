/*
 * Holds OldNewUser entries and finds one by old initials, and Find throws unless exactly one entry
 * matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace PatientManagerServer.ImportExport
{
	class OldNewUsers
	{
		public List<OldNewUser> list = new List<OldNewUser>();

		public void Add(OldNewUser u)
		{
			list.Add(u);
		}

		public OldNewUser Find(string userInitials)
		{
			return list.Single(u => u.OldUserInitials == userInitials);
		}
	}
}
