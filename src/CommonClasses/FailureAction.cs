using System;

namespace SelvoVan.CommonClasses
{
	/// <summary>
	/// One recovery action of a service, taken the delay after the service fails.
	/// </summary>
	public class FailureAction
	{
		public RecoverActions Action { get; private set; }
		public TimeSpan Delay { get; private set; }

		public FailureAction(RecoverActions action, TimeSpan delay)
		{
			Action = action;
			Delay = delay;
		}
	}
}
