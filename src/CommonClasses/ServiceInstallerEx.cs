using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;

namespace SelvoVan.CommonClasses
{
	/// <summary>
	/// A service installer that also sets the recovery options of the service it installs.
	/// </summary>
	public class ServiceInstallerEx : ServiceInstaller
	{
		public TimeSpan FailCountResetTime { get; set; }
		public List<FailureAction> FailureActions { get; private set; }

		public ServiceInstallerEx()
		{
			FailureActions = new List<FailureAction>();
		}

		public override void Install(IDictionary stateSaver)
		{
			base.Install(stateSaver);

			// The installed service's recovery options are set by Windows' own service control program.
			using (Process sc = Process.Start("sc.exe", GetFailureArguments()))
			{
				sc.WaitForExit();
			}
		}

		internal string GetFailureArguments()
		{
			string actions = string.Join("/", FailureActions.Select(failureAction =>
				failureAction.Action.ToString().ToLowerInvariant() + "/" + (long)failureAction.Delay.TotalMilliseconds));

			return string.Format("failure \"{0}\" reset= {1} actions= {2}", ServiceName, (long)FailCountResetTime.TotalSeconds, actions);
		}
	}
}
