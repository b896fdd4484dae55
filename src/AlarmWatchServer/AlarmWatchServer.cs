using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SelvoVan.AlarmWatchServer
{
	/// <summary>
	/// Listens for alarm stations and appends each line that a station sends to the alarm log.
	/// </summary>
	public class AlarmWatchServer
	{
		private TcpListener listener;
		private string alarmLogPath;
		private CultureInfo culture;
		private object alarmLogLock = new object();

		public AlarmWatchServer(string configFilePath, string baseDirectory, CultureInfo culture)
		{
			if (!File.Exists(configFilePath))
				throw new FileNotFoundException(string.Format("Configuration file {0} was not found.", configFilePath), configFilePath);

			ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
			fileMap.ExeConfigFilename = configFilePath;
			KeyValueConfigurationCollection settings = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None).AppSettings.Settings;

			listener = new TcpListener(IPAddress.Parse(settings["Address"].Value), int.Parse(settings["Port"].Value));
			alarmLogPath = Path.Combine(baseDirectory, settings["AlarmLog"].Value);
			this.culture = culture;
		}

		/// <summary>
		/// Starts listening and returns at once; the stations are served on background threads.
		/// </summary>
		public void Start()
		{
			listener.Start();
			StartBackgroundThread(AcceptStations, null);
		}

		private void AcceptStations(object state)
		{
			while (true)
			{
				StartBackgroundThread(ReadAlarms, listener.AcceptTcpClient());
			}
		}

		private static void StartBackgroundThread(ParameterizedThreadStart work, object state)
		{
			Thread thread = new Thread(work);
			thread.IsBackground = true;
			thread.Start(state);
		}

		private void ReadAlarms(object state)
		{
			using (TcpClient station = (TcpClient)state)
			{
				string stationEndPoint = station.Client.RemoteEndPoint.ToString();
				StreamReader reader = new StreamReader(station.GetStream());
				string alarm;

				try
				{
					while ((alarm = reader.ReadLine()) != null)
					{
						// One station's line is written whole before another's.
						lock (alarmLogLock)
						{
							File.AppendAllText(alarmLogPath, string.Format("{0} {1} {2}{3}", DateTime.Now.ToString("G", culture), stationEndPoint, alarm, Environment.NewLine));
						}
					}
				}
				catch (IOException e) when (e.InnerException is SocketException)
				{
					// A station that drops its connection has sent all it will.
				}
			}
		}
	}
}
