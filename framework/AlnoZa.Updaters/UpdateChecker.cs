using System;
using System.IO;
using System.Net;
using System.Threading;
using AlnoZa.Utils;

namespace AlnoZa.Updaters
{
    /// <summary>
    /// Asks the update server whether a newer version of the program is out. The server's update info is a text: the newest
    /// version on its first line, what is new in it on the lines after.
    /// </summary>
    public class UpdateChecker
    {
        public delegate void CompletedHandler(UpdateCheckResult result, string newVersion);

        /// <summary>Raised when a check ends (on the checking thread when it runs in the background).</summary>
        public event CompletedHandler Completed;

        readonly string updateInfoUrl;
        readonly Version currentVersion;

        public UpdateChecker(string updateInfoUrl, Version currentVersion)
        {
            this.updateInfoUrl = updateInfoUrl;
            this.currentVersion = currentVersion;
        }

        public UpdateCheckResult Result { get; private set; }
        /// <summary>The HTTP status or the connection failure (WebExceptionStatus) of the last check that found no server.</summary>
        public int LastErrorCode { get; private set; }
        /// <summary>What is new in the version found.</summary>
        public string sWhatsNew { get; private set; }

        /// <summary>Whether the user started the last check (then "up to date" is told too).</summary>
        public bool UserRequested { get; private set; }

        /// <summary>Checks now, or on a thread of its own when inBackground.</summary>
        public void checkForUpdate(bool userRequested, bool inBackground)
        {
            UserRequested = userRequested;
            if (inBackground)
                new Thread(Check) { IsBackground = true }.Start();
            else
                Check();
        }

        void Check()
        {
            string newVersion = "";
            try
            {
                string info;
                using (var client = new WebClient())
                    info = client.DownloadString(updateInfoUrl);
                using (var reader = new StringReader(info))
                {
                    newVersion = (reader.ReadLine() ?? "").Trim();
                    sWhatsNew = reader.ReadToEnd().Trim();
                }
                Version found;
                Result = Version.TryParse(newVersion, out found) && found > currentVersion ? UpdateCheckResult.UpdateIsAvailable : UpdateCheckResult.NoUpdates;
            }
            catch (WebException e)
            {
                LastErrorCode = e.Response is HttpWebResponse ? (int)((HttpWebResponse)e.Response).StatusCode : (int)e.Status;
                Result = UpdateCheckResult.NoConnection;
            }
            if (Completed != null)
                Completed(Result, newVersion);
        }
    }
}
