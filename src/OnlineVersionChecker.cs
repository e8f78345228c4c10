/*
 * Checks for a newer release on a background thread and reports the outcome through a callback.
 * Check packs the receiver, current version and language into a worker record, then starts a
 * thread that takes the caller's UI culture. The worker downloads and deserializes the published
 * version and compares it with the current one. It then calls the receiver with New, UpToDate or
 * Failed. The receiver runs on the worker thread, not on the caller's.
 */
using System;
using System.Net;
using System.Threading;

namespace TeachMe.Application
{
	public class OnlineVersionChecker
	{
		private class VersionCheckerThreadWorkerData
		{
			public IVersionDataReceiver Receiver { get; set; }
			public string CurrentVersion { get; set; }
			public string Id { get; set; }
			public string Language { get; set; }
		}
		public interface IVersionDataReceiver
		{
			/// <summary>
			/// The online version is passed only with New; UpToDate and Failed leave it null.
			/// </summary>
			void Process(Result result, OnlineVersion onlineVersion = null);
		}
		public enum Result
		{
			Failed,
			New,
			UpToDate
		}
		private static void ThreadWorker(object obj)
		{
			VersionCheckerThreadWorkerData data = obj as VersionCheckerThreadWorkerData;
			if (data == null)
			{
				throw new InvalidOperationException();
			}
			OnlineVersion onlineVersion = null;
			using (WebClient client = new WebClient())
			{
				string agent = string.Format("TeachMe/{0} ({1}; {2}; {3})",
					data.CurrentVersion,
					Environment.OSVersion.VersionString,
					Environment.OSVersion.Platform,
					data.Language);

				string url = "http://www.versioncheck.example/version.php";
				client.Headers.Add("user-agent", agent);
				try
				{
					Logging.Debug(typeof(OnlineVersion), "Checking new version with: {0}", url);
					using (System.IO.Stream file = client.OpenRead(url))
					{
						using (System.IO.StreamReader reader = new System.IO.StreamReader(file))
						{
							onlineVersion = Utilities.Deserialize<OnlineVersion>(reader.ReadToEnd());
						}
					}
				}
				catch (Exception e)
				{
					// A failed request, a dropped connection or a body that is no version all
					// leave the result null.
					Logging.Error(typeof(OnlineVersion), e, "Could check new version availability.");
				}
			}

			if (onlineVersion != null)
			{
				// A negative comparison means the current version is older than the published one.
				if (Utilities.CompareVersions(data.CurrentVersion, onlineVersion.Value) < 0)
				{
					data.Receiver.Process(Result.New, onlineVersion);
				}
				else
				{
					data.Receiver.Process(Result.UpToDate);
				}
			}
			else
			{
				data.Receiver.Process(Result.Failed);
			}
		}

		public static void Check(IVersionDataReceiver receiver, string currentVersion, string id, string language)
		{
			VersionCheckerThreadWorkerData data = new VersionCheckerThreadWorkerData()
			{
				Receiver = receiver,
				CurrentVersion = currentVersion,
				Id = id,
				Language = language
			};
			Thread thread = new Thread(ThreadWorker);
			// The new thread copies the caller's UI culture, so culture-dependent resource lookups
			// on it match the calling thread.
			thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
			thread.Start(data);
		}
	}
}
