using System;
using System.Collections.Generic;

namespace SelvoVan.CommonClasses
{
	/// <summary>
	/// Reads arguments written Name=value, where the names are those of an enum, matched without
	/// regard to case.
	/// </summary>
	public class CommandLineParser
	{
		private Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public CommandLineParser(Array argumentNames, string[] args)
		{
			foreach (object argumentName in argumentNames)
			{
				values[argumentName.ToString()] = string.Empty;
			}

			foreach (string arg in args)
			{
				int separator = arg.IndexOf('=');

				// A name that is not in the list is left alone, since another reader may know it.
				if (separator > 0 && values.ContainsKey(arg.Substring(0, separator)))
				{
					values[arg.Substring(0, separator)] = arg.Substring(separator + 1);
				}
			}
		}

		/// <summary>
		/// The value of the argument, or string.Empty when it was not given.
		/// </summary>
		public string this[Enum argumentName]
		{
			get { return values[argumentName.ToString()]; }
		}
	}
}
