using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CommandLine.Utility
{
	/// <summary>
	/// Arguments class
	/// </summary>
    public class Arguments
    {
        // Variables
        private List<KeyValuePair<string, string>> Parameters;

        // Constructor
        public Arguments(string[] Args)
        {
			Parameters = new List<KeyValuePair<string, string>>();
            // Splits on a leading -, -- or / and on = or :, into at most 3 parts; for example,
            // "-dbif=c:\x.dll" gives "", "dbif" and "c:\x.dll". The limit of 3 keeps the drive
            // colon inside the value.
            Regex Spliter = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Strips at most one leading and one trailing quote from the value.
            Regex Remover = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            string Parameter = null;
            string[] Parts;

            // Valid parameters forms:
            // {-,/,--}param{ ,=,:}((",')value(",'))
			// Value may be space separated or quoted if enclosed in ' or " to have a space.
			// "Parameter" may be space separated value or quoted.
			// Do this by checking if "Parameter" is not null when adding.
			foreach (string Txt in Args)
			{
				// Look for new parameters (-,/ or --) and a
				// possible enclosed value (=,:)
				Parts = Spliter.Split(Txt, 3);
				// A token that does not start with -, -- or / is a value as a whole, even when it
				// holds ':' or '=' (the space form "-dbif C:\x.dll").
				if (Parts[0].Length > 0)
					Parts = new string[] { Txt };

				// One part is a bare value, two parts are an option with no value, and three parts
				// are an option with its value.
				switch (Parts.Length)
				{
					// Found a value (for the last parameter 
					// found (space separator))
					case 1:
						if (Parameter != null)
						{
							// The first occurrence of a key wins, and later duplicates are
							// dropped.
							if (!ContainsKey(Parameters, Parameter))
							{
								Parts[0] = Remover.Replace(Parts[0], "$1");
								Parameters.Add(new KeyValuePair<string, string>(Parameter, Parts[0]));
							}
							Parameter = null;
						}
						// else Error: no parameter waiting for a value (skipped)
						break;

					// Found just a parameter
					case 2:
						// The last parameter is still waiting. 
						// With no value, set it to empty.
						if (Parameter != null)
						{
							if (!ContainsKey(Parameters, Parameter))
								Parameters.Add(new KeyValuePair<string, string>(Parameter, string.Empty));
						}
						// Keys are lowercased, while values keep their case.
						Parameter = Parts[1].ToLower();
						break;

					// Parameter with enclosed value
					case 3:
						// The last parameter is still waiting. 
						// With no value, set it to empty.
						if (Parameter != null)
						{
							if (!ContainsKey(Parameters, Parameter))
								Parameters.Add(new KeyValuePair<string, string>(Parameter, string.Empty));
						}
						Parameter = Parts[1].ToLower();

						// Remove possible enclosing characters (",')
						if (!ContainsKey(Parameters, Parameter))
						{
							Parts[2] = Remover.Replace(Parts[2], "$1");
							Parameters.Add(new KeyValuePair<string, string>(Parameter, Parts[2]));
						}
						Parameter = null;
						break;
				}
			}
			// In case a parameter is still waiting
			if (Parameter != null)
			{
				if (!ContainsKey(Parameters, Parameter))
					Parameters.Add(new KeyValuePair<string, string>(Parameter, string.Empty));
			}
        }

		/// <summary>
		/// Parses one line with fresh state, so a line holding only a value adds nothing, and a
		/// bare option is stored with an empty value.
		/// </summary>
		public void AddParameter(string Txt)
		{
			Regex Spliter = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);

			Regex Remover = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

			string Parameter = null;
			string[] Parts;

			// Valid parameters forms:
			// {-,/,--}param{ ,=,:}((",')value(",'))
			// Value may be space separated or quoted if enclosed in ' or " to have a space.
			// "Parameter" may be space separated value or quoted.
			// Do this by checking if "Parameter" is not null when adding.

				// Look for new parameters (-,/ or --) and a
				// possible enclosed value (=,:)
				Parts = Spliter.Split(Txt, 3);

				switch (Parts.Length)
				{
					// Found a value (for the last parameter 
					// found (space separator))
					case 1:
						if (Parameter != null)
						{
							if (!ContainsKey(Parameters, Parameter))
							{
								Parts[0] = Remover.Replace(Parts[0], "$1");
								Parameters.Add(new KeyValuePair<string, string>(Parameter, Parts[0]));
							}
							Parameter = null;
						}
						// else Error: no parameter waiting for a value (skipped)
						break;

					// Found just a parameter
					case 2:
						// The last parameter is still waiting. 
						// With no value, set it to empty.
						if (Parameter != null)
						{
							if (!ContainsKey(Parameters, Parameter))
								Parameters.Add(new KeyValuePair<string, string>(Parameter, string.Empty));
						}
						Parameter = Parts[1].ToLower();
						break;

					// Parameter with enclosed value
					case 3:
						// The last parameter is still waiting. 
						// With no value, set it to empty.
						if (Parameter != null)
						{
							if (!ContainsKey(Parameters, Parameter))
								Parameters.Add(new KeyValuePair<string, string>(Parameter, string.Empty));
						}
						Parameter = Parts[1].ToLower();

						// Remove possible enclosing characters (",')
						if (!ContainsKey(Parameters, Parameter))
						{
							Parts[2] = Remover.Replace(Parts[2], "$1");
							Parameters.Add(new KeyValuePair<string, string>(Parameter, Parts[2]));
						}
						Parameter = null;
						break;
				}
			// In case a parameter is still waiting
			if (Parameter != null)
			{
				if (!ContainsKey(Parameters, Parameter))
					Parameters.Add(new KeyValuePair<string, string>(Parameter, string.Empty));
			}
		}

		/// <summary>
		/// Linear, case-sensitive comparison, which works because keys are already lowercased.
		/// </summary>
		static bool ContainsKey(List<KeyValuePair<string, string>> parameters, string parameter)
		{
			foreach (var keyValue in parameters)
			{
				if (keyValue.Key == parameter)
				{
					return true;
				}
			}
			return false;
		}
		// All parsed parameters
		public List<KeyValuePair<string, string>> Args
		{
			get
			{
				return Parameters;
			}
		}
    }
}
