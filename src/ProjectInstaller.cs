/*
 * Registers the service with Windows at install time, to run as LocalSystem, start automatically
 * and start only after the MSMQ service.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using SelvoVan.CommonClasses;

namespace SelvoVan.AlarmWatchServerService
{
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		private IContainer components = null;
		private ServiceProcessInstaller serviceProcessInstaller;
		private ServiceInstallerEx serviceInstaller;

		public ProjectInstaller()
		{
			InitializeComponent();

            // Each of the first three failures restarts the service after one second, and the
            // failure count returns to zero after one day, so the restart sequence then starts
            // over.
            serviceInstaller.FailCountResetTime = TimeSpan.FromDays(1);
            serviceInstaller.FailureActions.Add(new FailureAction(RecoverActions.Restart, TimeSpan.FromSeconds(1)));
            serviceInstaller.FailureActions.Add(new FailureAction(RecoverActions.Restart, TimeSpan.FromSeconds(1)));
            serviceInstaller.FailureActions.Add(new FailureAction(RecoverActions.Restart, TimeSpan.FromSeconds(1)));

        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.serviceProcessInstaller = new ServiceProcessInstaller();
			this.serviceInstaller = new ServiceInstallerEx();
			// 
			// serviceProcessInstaller
			// 
			this.serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
			this.serviceProcessInstaller.Password = null;
			this.serviceProcessInstaller.Username = null;
			// 
			// serviceInstaller
			// 
			this.serviceInstaller.DisplayName = "SelvoVan Alarm Watch Service";
			this.serviceInstaller.ServiceName = "SelvoVanAlarmWatchService";
			this.serviceInstaller.ServicesDependedOn = new string[] { "MSMQ" };
			this.serviceInstaller.StartType = ServiceStartMode.Automatic;
			// 
			// ProjectInstaller
			// 
			this.Installers.AddRange(new Installer[] {
				this.serviceProcessInstaller,
				this.serviceInstaller});
		}

		#endregion
	}
}
