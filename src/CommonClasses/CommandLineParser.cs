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
				string name = separator > 0 ? arg.Substring(0, separator) : string.Empty;

				// A name that is not in the list is left alone, since another reader may know it.
				if (values.ContainsKey(name))
				{
					values[name] = arg.Substring(separator + 1);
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
