/*
 * Wraps a NOAH client patient setup record as a module-level object, taking its id, creation date,
 * patient id, module id and setup bytes when it is built; outside code can read these values, and
 * only code inside the library can change them.
 */
using System;

namespace Privevex.Noah.Modules
{
	public class PatientSetup
	{
		private int _id;
		private DateTime _createDate;
		private int _patientId;
		private int _moduleId;
		private byte[] _setup;

		/// <summary>
		/// A null setup argument throws NullReferenceException on the first field read.
		/// </summary>
		internal PatientSetup(ClientIF.PatientSetup setup)
		{
			_id = setup.ID;
			_createDate = setup.CreateDate;
			_patientId = setup.PatientId;
			_moduleId = setup.ModuleId;
			_setup = setup.Setup;
		}

		public int ID { get { return _id; } internal set { _id = value; } }
		public DateTime CreateDate { get { return _createDate; } internal set { _createDate = value; } }
		public int PatientId { get { return _patientId; } internal set { _patientId = value; } }
		public int ModuleId { get { return _moduleId; } internal set { _moduleId = value; } }
		public byte[] Setup { get { return _setup; } internal set { _setup = value; } }
	}
}
