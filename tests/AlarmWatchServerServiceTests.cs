/*
 * These tests start the service with command-line arguments and a temporary config that points the
 * server at a free loopback port. They then send alarms over TCP and read the log from the
 * program's base directory. The parser, culture helper and installer arguments are checked on
 * their own.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SelvoVan.CommonClasses;
using Xunit;

namespace SelvoVan.AlarmWatchServerService.Tests
{
	public class AlarmWatchServerServiceTests
	{
		static string WriteConfig(out int port, string alarmLog)
		{
			// Port 0 makes the system pick an unused port. The port is read and then released so
			// the server can bind it.
			TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
			freePort.Start();
			port = ((IPEndPoint)freePort.LocalEndpoint).Port;
			freePort.Stop();

			string configPath = Path.GetTempFileName();
			// The keys are those the server's constructor reads. AlarmLog is a bare file name, so
			// the server combines it with the base directory.
			File.WriteAllText(configPath, string.Format("<configuration><appSettings><add key=\"Address\" value=\"127.0.0.1\" /><add key=\"Port\" value=\"{0}\" /><add key=\"AlarmLog\" value=\"{1}\" /></appSettings></configuration>", port, alarmLog));
			return configPath;
		}

		/// <summary>
		/// Sends the alarms and returns the station's endpoint once the server has closed the connection.
		/// </summary>
		static string SendAlarms(int port, string alarms)
		{
			using (TcpClient client = new TcpClient("127.0.0.1", port))
			{
				byte[] bytes = Encoding.ASCII.GetBytes(alarms);
				client.ReceiveTimeout = 10000;
				client.GetStream().Write(bytes, 0, bytes.Length);
				// Shutting down the send side makes the server's ReadLine return null after the
				// last line. The server then closes the connection.
				client.Client.Shutdown(SocketShutdown.Send);
				// A read of 0 bytes means the server has closed, so every line has been appended
				// by then. ReceiveTimeout makes the read fail after 10 seconds rather than hang.
				Assert.Equal(0, client.GetStream().Read(bytes, 0, bytes.Length));
				// The client's local endpoint is the remote endpoint the server writes into each
				// log line.
				return client.Client.LocalEndPoint.ToString();
			}
		}

		[Fact]
		public void StationAlarmsAreLoggedInOrderInTheArgumentsCulture()
		{
			int port;
			string alarmLog = Guid.NewGuid() + ".log";
			string configPath = WriteConfig(out port, alarmLog);

			new AlarmWatchServerService().Start(new[] { "AppConfig=" + configPath, "Culture=fi-FI" });
			string station = SendAlarms(port, "Door open\nFire\n");

			string[] lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, alarmLog));
			string[] alarms = { "Door open", "Fire" };
			Assert.Equal(alarms.Length, lines.Length);
			for (int i = 0; i < alarms.Length; i++)
			{
				// Each line is "timestamp endpoint alarm", so removing this suffix leaves only the
				// timestamp.
				string stationAndAlarm = " " + station + " " + alarms[i];
				Assert.EndsWith(stationAndAlarm, lines[i]);
				DateTime logged = DateTime.ParseExact(lines[i].Substring(0, lines[i].Length - stationAndAlarm.Length), "G", new CultureInfo("fi-FI"));
				// "G" keeps whole seconds only, so the logged time is never later than now.
				Assert.InRange(DateTime.Now - logged, TimeSpan.Zero, TimeSpan.FromMinutes(1));
			}
		}

		[Fact]
		public void ConsoleStartRunsTheServer()
		{
			int port;
			string configPath = WriteConfig(out port, Guid.NewGuid() + ".log");
			ProcessStartInfo startInfo = new ProcessStartInfo("mono", "AlarmWatchServerService.exe RunAsConsoleApp=True AppConfig=" + configPath);
			startInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
			startInfo.UseShellExecute = false;
			startInfo.RedirectStandardOutput = true;

			using (Process process = Process.Start(startInfo))
			{
				try
				{
					// The test waits for the first console line before it connects, so the server
					// is listening. The finally kills the process whether or not the asserts pass.
					Assert.Equal("Alarm Watch Server Service running in a simulated service.", process.StandardOutput.ReadLine());
					SendAlarms(port, "Door open\n");
				}
				finally
				{
					process.Kill();
				}
			}
		}

		[Fact]
		public void MissingConfigIsTracedAndFailsTheStart()
		{
			StringWriter trace = new StringWriter();
			TextWriterTraceListener listener = new TextWriterTraceListener(trace);
			Trace.Listeners.Add(listener);
			try
			{
				Assert.Throws<FileNotFoundException>(() => new AlarmWatchServerService().Start(new[] { "AppConfig=" + Guid.NewGuid() + ".config" }));
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
			Assert.Contains("***OnStart exception", trace.ToString());
		}

		[Fact]
		public void DefaultConfigIsFoundBesideTheProgramFromAnotherWorkingDirectory()
		{
			string workingDirectory = Environment.CurrentDirectory;
			// A different working directory shows the default config is found from the base
			// directory; the test passes if Start does not throw.
			Environment.CurrentDirectory = Path.GetTempPath();
			try
			{
				new AlarmWatchServerService().Start(new string[0]);
			}
			finally
			{
				Environment.CurrentDirectory = workingDirectory;
			}
		}

		[Fact]
		public void ParserReadsGivenValuesAndIgnoresUnknownNames()
		{
			// "culture" matches Culture despite its case. "AppConfig=a=b.config" splits at its
			// first '=', so the value keeps the later one.
			CommandLineParser parser = new CommandLineParser(Enum.GetValues(typeof(AlarmWatchServerService.CommandLineArguments)), new[] { "culture=fi-FI", "RunAsConsoleApp=true", "AppConfig=a=b.config" });

			Assert.Equal("fi-FI", parser[AlarmWatchServerService.CommandLineArguments.Culture]);
			Assert.Equal("a=b.config", parser[AlarmWatchServerService.CommandLineArguments.AppConfig]);
			Assert.Equal(string.Empty, parser[AlarmWatchServerService.CommandLineArguments.Command]);
		}

		[Fact]
		public void EmptyCultureNameGivesTheCurrentCulture()
		{
			Assert.Equal(CultureInfo.CurrentCulture, LocalizationHelper.GetCulture(string.Empty));
		}

		[Fact]
		public void InstallerRestartsThreeTimesAndResetsDaily()
		{
			ServiceInstallerEx serviceInstaller = new ProjectInstaller().Installers.OfType<ServiceInstallerEx>().Single();

			// 86400 is one day in seconds. Each of the three restarts waits 1000 ms, and the pairs
			// are joined with "/".
			Assert.Equal("failure \"SelvoVanAlarmWatchService\" reset= 86400 actions= restart/1000/restart/1000/restart/1000", serviceInstaller.GetFailureArguments());
		}
	}
}
