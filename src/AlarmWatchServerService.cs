using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using SelvoVan.AlarmWatchServer;
using SelvoVan.CommonClasses;

namespace SelvoVan.AlarmWatchServerService
{
	public class AlarmWatchServerService : ServiceBase
	{
		private System.ComponentModel.IContainer components = null;

		static string ConfigFileName = "AlarmStationServer.config";
		static string defaultConfigurationObjectDirectory = Environment.CurrentDirectory;
		static AlarmWatchServer.AlarmWatchServer alarmWatchServer = null;

		public enum CommandLineArguments
		{
			AppConfig,
			Command,
			ConfigurationObjectDirectory,
			Culture,
		}

		public AlarmWatchServerService()
		{
			InitializeComponent();
		}


		public void Start(string[] args)
		{
			OnStart(args);
		}

		public void StopServer()
		{
			OnStop();
		}
        
		protected override void OnStart(string[] args)
		{
			try
			{
				// The parser gets the full list of argument names from this enum, so an argument
				// that is missing here cannot be read from args.
				CommandLineParser commandLineParser = new CommandLineParser(Enum.GetValues(typeof (CommandLineArguments)), args);

				CultureInfo culture = LocalizationHelper.GetCulture(commandLineParser[CommandLineArguments.Culture]);

				string serverConfigPath = GetConfigFilePath(commandLineParser);
				
				// Relative paths inside the server resolve against the executable's folder, not
				// the working directory, which differs when running as a service.
				alarmWatchServer = new AlarmWatchServer.AlarmWatchServer(serverConfigPath, AppDomain.CurrentDomain.BaseDirectory, culture);
				alarmWatchServer.Start();
			}
			catch (Exception e)
			{
				// The error is traced and passed on, so the service reports that it failed to start.
				Trace.WriteLine(string.Format("***OnStart exception: {0}", e.Message));
				StopServer();
				throw;
			}
		}


		static string GetConfigFilePath(CommandLineParser commandLineParser)
		{
			// An empty value means the argument was not given, and the default name then resolves
			// against the executable's folder, as the working directory differs when running as a service.
			string configFilePath = commandLineParser[CommandLineArguments.AppConfig];
			
			if (configFilePath != string.Empty)
				return configFilePath;
			else
				return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);
		}

		static string GetConfigurationObjectDirectory(CommandLineParser commandLineParser)
		{
			string result = commandLineParser[CommandLineArguments.ConfigurationObjectDirectory];
			
			if (result != string.Empty)
				return result;
			else
				return defaultConfigurationObjectDirectory;
		}
		
		
		protected override void OnStop()
		{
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{   
			// 
			// AlarmWatchServerService
			// 
			this.ServiceName = "AlarmWatchServerService";
		}

		#endregion
	}
}
