using System.Globalization;

namespace SelvoVan.CommonClasses
{
	public static class LocalizationHelper
	{
		/// <summary>
		/// The culture of the name, or the current culture when the name is empty.
		/// </summary>
		public static CultureInfo GetCulture(string cultureName)
		{
			if (cultureName != string.Empty)
				return new CultureInfo(cultureName);
			else
				return CultureInfo.CurrentCulture;
		}
	}
}
