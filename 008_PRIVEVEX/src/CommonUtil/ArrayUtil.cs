/*
 * Declares char arrays for days, months, years, hours and seconds, with load methods that leave
 * them unset; the two time getters return null and ValidateCaller returns true.
 */
#region using directives


#endregion

namespace CommonUtil
{
    internal class ArrayUtil
	{

		/// <summary>
		/// Protected internal, so only code in this assembly or a derived type can create one.
		/// </summary>
		protected internal ArrayUtil()
		{

		}

		private bool ValidateCaller()
		{
			return true;

		}
		#region "TIME"

		protected internal string GetTotalTime()
		{
			return null;
		}

		protected internal string GetExtendedTime()
        {
			return null;
        }

		private char[] days;
		private void LoadDayArray()
        {
        }

		private char[] months;
		private void LoadMonthArray()
        {
        }

		private char[] years;
		private void LoadYearsArray()
        {
        }

		private char[] hours;
		private void LoadHoursArray()
        {
        }

		private char[] seconds;
		private void LoadSecondsArray()
        {
        }

		private void LoadArrays()
		{
		}
		#endregion
		

	}

}
