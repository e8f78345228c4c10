/*
 * Downloads a batch of links on a background thread while a BusyForm shows progress, then returns
 * the jobs through a callback. Each response is read as UTF-8 and stored as text when T is string,
 * otherwise deserialized into T. The worker and form share one DownloaderThreadWorkerData: the
 * worker reports status and calls Exit. The form's Closed handler runs the callback unless the
 * user canceled.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using TeachMe.Application.Forms;
using TeachMe.Application.Properties;

namespace TeachMe.Application
{
    public class WebContentDownloader<T, TZ> where T : class 
    {
        /// <summary>
        /// One download: Link is the input, Result is filled by the worker, and Context passes
        /// through untouched for the caller.
        /// </summary>
        public class Job
        {
            public string Link { get; set; }
            public T Result { get; set; }
            public TZ Context { get; set; }
        }

        private class DownloaderThreadWorkerData : ThreadWorkerData
        {
            public Root Root { get; set; }
            public Job[] Jobs { get; set; }
        }

        public delegate void ResultCallback(Job[] result);

        private static void ThreadWorker(object obj)
        {
            var data = obj as DownloaderThreadWorkerData;
            if(data == null)
            {
                throw new InvalidOperationException();
            }

            using(var webClient = new WebClient())
            {
                // The user-agent carries the application version, OS version, platform and the
                // user's language.
                webClient.Headers.Add("user-agent", string.Format("TeachMe/{0} ({1}; {2}; {3})",
                                                                  data.Root.CurrentVersion,
                                                                  Environment.OSVersion.VersionString,
                                                                  Environment.OSVersion.Platform,
                                                                  data.Root.UserSettings.Language.Value));
                // Any failure aborts the remaining jobs and is only logged; the callback still
                // runs, and unfinished jobs keep a null Result.
                try
                {
                    foreach(var job in data.Jobs)
                    {
                        Logging.Debug(typeof(OnlineVersion), "Opening link: {0}", job.Link);
                        data.UpdateStatus(Resources.ConnectingToServer);                        
                        using(var stream = webClient.OpenRead(job.Link))
                        {
                            data.UpdateStatus(Resources.ParsingResponse);
                            // After cancellation a response is opened but not read, so that job's
                            // Result stays null.
                            if(!data.Canceled)
                            {
                                using(var streamReader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    // T is constrained to class, so "as T" compiles, and the
                                    // string branch keeps plain text from being deserialized.
                                    if(typeof (T).Equals(typeof (string)))
                                    {
                                        job.Result = streamReader.ReadToEnd() as T;
                                    }
                                    else
                                    {
                                        job.Result = Utilities.Deserialize<T>(streamReader.ReadToEnd());
                                    }
                                }
                            }
                        }
                    }
                }
                catch(Exception exception)
                {
                    Logging.Error(typeof (OnlineVersion), exception, "Could check new version availability.");
                }
            }
            // Exit is reached after both success and a failure, which lets the busy form close.
            data.Exit();
        }

        /// <summary>
        /// Returns at once; results arrive only through callback after the busy form closes, and
        /// not at all if it was canceled. Without a parent the busy form is centered, otherwise
        /// attached to parent.
        /// </summary>
        public static void Download(Root root, PseudoModalForm parent,Job[] jobs, string caption, ResultCallback callback)
        {
            var workerData = new DownloaderThreadWorkerData()
                                 {
                                     Root = root,
                                     Jobs = jobs
                                 };

            var busyForm = new BusyForm(workerData)
                               {
                                   WaitCaption = caption
                               };

            root.FormsManager.Add(busyForm);
            if(parent == null)
            {
                busyForm.Center();
            }
            else
            {
                busyForm.PseudoParent = parent;
            }
            busyForm.Show();
            // The callback runs from the form's Closed handler, not on the worker thread.
            busyForm.Closed += (e, m) =>
                    {
                        root.FormsManager.Remove(busyForm);
                        if(!workerData.Canceled)
                        {
                            callback(workerData.Jobs);
                        }
                    };

            // The worker takes the caller's UI culture so the Resources status strings appear in
            // the same language.
            var thread = new Thread(ThreadWorker)
            {
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            };
            thread.Start(workerData);
        }
    }
}
