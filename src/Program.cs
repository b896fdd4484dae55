/*
 * Starts the alarm watch service either under the Windows service control manager or, when
 * RunAsConsoleApp is true, directly in this console process. Arguments are parsed here only to
 * choose the mode, and the same raw args go on to the service's Start, which parses them again for
 * its own settings.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using SelvoVan.CommonClasses;


namespace SelvoVan.AlarmWatchServerService
{
    static class Program
    {
		public enum CommandLineArguments
		{
			AppConfig,
			Command,
			ConfigurationObjectDirectory,
			Culture,
            RunAsConsoleApp,
		}

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
		static void Main(string[] args)
        {
			Thread.CurrentThread.Name = "AlarmStationServerServiceMain";
			CommandLineParser commandLineParser = new CommandLineParser(Enum.GetValues(typeof(CommandLineArguments)), args);

            ServiceBase[] ServicesToRun;
            bool runAsConsoleApp;

            ServicesToRun = new ServiceBase[] { new AlarmWatchServerService() };

            // Console mode calls Start, which runs OnStart; OnStart traces and rethrows any
            // failure, so the catch below prints the message and Main returns.
            runAsConsoleApp = GetRunAsConsoleApp(commandLineParser);
            if (runAsConsoleApp)
            {
                try
                {
                    foreach (ServiceBase serviceBase in ServicesToRun)
                    {
                        if (serviceBase is AlarmWatchServerService)
                        {
                            ((AlarmWatchServerService)serviceBase).Start(args);
                        }
                    }
                    Console.WriteLine("Alarm Watch Server Service running in a simulated service.");              
                    // Keeps Main from returning so the process stays up; nothing calls StopServer
                    // in this mode, so it ends only when killed.
                    Thread.Sleep(Timeout.Infinite);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error: {0}", e.Message);
                }
            }
            else
            {
                ServiceBase.Run(ServicesToRun);
            }
        }

        private static bool GetRunAsConsoleApp(CommandLineParser commandLineParser)
        {
            string runAsConsoleApp = commandLineParser[CommandLineArguments.RunAsConsoleApp];

            // Empty means the argument was not given; any value other than a case-insensitive
            // "true", such as "yes" or "1", also gives false.
            if (runAsConsoleApp != string.Empty)
            {
                return runAsConsoleApp.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            else return false;
        }
    }
}
