/*
 * Lists the fields a log listing can be sorted by, each tagged with a Description that holds a
 * dotted text key such as ControlTexts.LogUser.
 */
using System;
using System.ComponentModel;

namespace Privevex.Noah.HIPAALog
{
    /// <summary>
    /// Backed by byte, so members take implicit values 0 (DateTime) through 9 (NoahVersion) in
    /// declaration order.
    /// </summary>
    public enum SortField : byte
	{		
		[Description("ControlTexts.DateTime")] DateTime,
		[Description("ControlTexts.LogUser")] User,
		[Description("ControlTexts.ComputerName")] ComputerName,
		[Description("ControlTexts.PatientID")] Patient,
		[Description("ControlTexts.Activity")] Activity,
		[Description("ControlTexts.PatientFirstName")] PatientFirstName,
		[Description("ControlTexts.PatientMiddleName")] PatientMiddleName,
		[Description("ControlTexts.PatientLastName")] PatientLastName,
		[Description("ControlTexts.PatientNo")] PatientNo,
		[Description("ControlTexts.NoahVersion")] NoahVersion        
	}
}
