/*
 * Checks online for newer versions of the application and of a shared update component, and
 * separately resets the states of download items. CheckForUpdates gets a text listing from
 * FetchUpdateListing, which uses the configured proxy. It compares the versions in that listing
 * with the one stored in the registry and with the installed component's file version. UI notices
 * are raised through Invoke, so the check can run off the UI thread. An outdated component is
 * downloaded to the application data folder and then copied over the shared copy by
 * CopyUpdateFile, whose result code decides whether a UI helper runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using DownloadHelpers;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		private void ApplyItemStates(DliItem item, ulong changeRequestId)
		{
			if (Log.IsDebugEnabled)
			{
				Log.Debug("Main.ApplyItemStates. Applying item states");
			}

			DliItemInfo itemInfo;
			// Items without registered info are left untouched.
			if (!SharedTables.TryGetItemInfo(item, out itemInfo))
				return;

			if (item.IsMultiItem)
			{
				// A nonzero id targets one sub-item only: it is reset to Ready and the method
				// returns without changing the parent or the other sub-items, even when no
				// sub-item matches.
				if (changeRequestId > 0)
				{
					DliItem subItem;
					if (SharedTables.TryFindItemById(changeRequestId, itemInfo.SubItems, out subItem))
					{
						subItem.State = DliItem.ItemState.Ready;
						subItem.Progress = 0f;
					}
					return;
				}

				// The parent is Ready only when it already has videos, otherwise Preparing.
				item.State = (item.VideoCount > 0) ? DliItem.ItemState.Ready : DliItem.ItemState.Preparing;
				item.Progress = 0f;

				foreach (DliItem checkedItem in itemInfo.CheckedSubItems)
				{
					// Checked sub-items are reset when downloading is allowed or their kind is
					// still the enum default; any others keep their state.
					if (checkedItem.IsDownloadAllowed || checkedItem.Kind == default(DliItem.ItemKind))
					{
						checkedItem.State = DliItem.ItemState.Ready;
						checkedItem.Progress = 0f;
					}
				}
			}
			else
			{
				item.State = itemInfo.ItemsReadyToDownload ? DliItem.ItemState.Ready : DliItem.ItemState.Preparing;
				item.Progress = 0f;
			}
		}

		/// <summary>
		/// Result codes are 0 for success, 1 when the source file is missing, 2 when access is
		/// denied and 3 for any other failure.
		/// </summary>
		private int CopyUpdateFile(string updateFile, string targetFileName, bool notify = true)
		{
			Log.Debug("Main.SaveUpdateFile. Invoked.");

			if (!File.Exists(updateFile))
				return 1;

			try
			{
				// File.Copy without an overwrite flag throws when the target exists, so an
				// existing target is deleted first.
				if (File.Exists(targetFileName))
					File.Delete(targetFileName);

				File.Copy(updateFile, targetFileName);
			}
			catch (UnauthorizedAccessException e)
			{
				if (notify)
				{
					// The access-denied notice is shown on the UI thread, and only when notify is
					// set.
					Invoke(new MethodInvoker(ShowUpdateAccessDenied));
				}
				Log.Error("Main.SaveUpdateFile. Catched exception" + e.ToString());
				return 2;
			}
			catch (Exception e)
			{
				Log.Error("Main.SaveUpdateFile. Saving updated file failed" + e.ToString());
				return 3;
			}

			return 0;
		}

		private string FetchUpdateListing()
		{
			string url = null;
			try
			{
				WebClient webClient = new WebClient();
				try
				{
					String proxyAddress = "";
					int proxyPort = WebDefs.kDefaultProxyPort;
					String proxyLogin = "";
					String proxyPassword = "";

					// Only the system and manual proxy settings fill in an address; any other
					// value leaves it empty, so the WebClient keeps its default proxy.
					NetUtils.ProxyConfiguration proxyConf = (NetUtils.ProxyConfiguration)(GetProvider().Get<int>(Defs.CommonPN.UseProxy.ToString(), 1));
					if (proxyConf == NetUtils.ProxyConfiguration.SystemProxy)
					{
						proxyAddress = GetProvider().Get<string>(Defs.PN.SystemProxyAddress.ToString(), "");
						// A port that cannot be read falls back to 80.
						proxyPort = FormattingFunctions.StrToIntDef(GetProvider().GetString(Defs.PN.SystemProxyPort.ToString()), 80);
						proxyLogin = GetProvider().GetString(Defs.PN.SystemProxyUserName.ToString());
						proxyPassword = GetProvider().GetString(Defs.PN.SystemProxyPassword.ToString());
					}
					else if (proxyConf == NetUtils.ProxyConfiguration.ManualProxy)
					{
						proxyAddress = GetProvider().GetString(Defs.PN.ProxyAddress.ToString());
						proxyPort = FormattingFunctions.StrToIntDef(GetProvider().GetString(Defs.PN.ProxyPort.ToString()), 80);
						proxyLogin = GetProvider().GetString(Defs.PN.ProxyUserName.ToString());
						proxyPassword = GetProvider().GetString(Defs.PN.ProxyPassword.ToString());
					}

					if (!String.IsNullOrEmpty(proxyAddress))
					{
						WebProxy proxy = new WebProxy(NetUtils.MakeFullAdress(proxyAddress, proxyPort.ToString()));
						if (!String.IsNullOrEmpty(proxyLogin))
						{
							proxy.Credentials = new NetworkCredential(proxyLogin, proxyPassword);
							Log.Info("Main.GetProxyAdress. Using proxy credentials");
						}

						webClient.Proxy = proxy;
					}

					url = webClient.DownloadString(DvsUrls.UpdateDirectoryUrl + "ftupdate.xml");
				}
				finally
				{
					if (webClient != null)
						webClient.Dispose();
				}
			}
			catch (Exception e)
			{
				if (Log != null)
				{
					Log.Error("Main.GetProxyAdress. Catched exception" + e.ToString());
				}
				// Any failure, including a failed download, gives null, which CheckForUpdates
				// treats as no data.
				url = null;
			}

			return url;
		}

		private void CheckForUpdates(object silentObject)
		{
			String data;
			int p;
			String versionLine = null, lastVersion, lastComponentVersion;
			String installedVersion, sharedDir, sharedFile, componentVersion, updateFile;
			Version verLast, verCurrent;
			bool hasUpdates, hasComponentUpdates;

			UpdateContext context = new UpdateContext();
			context.owner = this;
			// The parameter is an object, so it can be passed as a thread start argument; it must
			// hold a bool or the cast throws.
			context.silent = (bool)silentObject;

			data = FetchUpdateListing();
			if (string.IsNullOrEmpty(data))
				return;

			// The listing is "versions#tag", e.g. "2.1.0|1.4.0#17" gives the version line
			// "2.1.0|1.4.0" and the tag "17"; without '#' the version line stays null and the
			// method returns.
			p = data.IndexOf('#');
			if (p != -1)
			{
				versionLine = data.Substring(0, p);

				String storedUpdateVersion = null;
				try
				{
					storedUpdateVersion = Regedit.ReadString(false, "Software\\Update", "updateVersion", null);
				}
				catch
				{
				}

				String updateVersion = data.Substring(p + 1);
				// The result is shown only once for each new tag, because the tag is stored in the
				// registry before the notice is raised.
				if (updateVersion != storedUpdateVersion)
				{
					lock (pendingPlaylistData)
					{
						Regedit.WriteValue(false, "Software\\Update", "updateVersion", updateVersion);
						Invoke(new MethodInvoker(context.ShowResult));
					}
				}
			}

			if (versionLine == null)
				return;

			p = versionLine.IndexOf("|");
			lastVersion = null;
			lastComponentVersion = null;
			if (p != -1)
			{
				lastVersion = versionLine.Substring(0, p);
			}
			// With no '|', lastVersion stays null and the whole line becomes the component
			// version.
			if (p < versionLine.Length)
			{
				lastComponentVersion = versionLine.Substring(p + 1);
			}

			installedVersion = Regedit.ReadString(true, Programs.DVS_REG_ROOT, Programs.RVN.Version.ToString(), "");
			verCurrent = ParseVersion(installedVersion);
			if (verCurrent == null)
				return;

			verLast = ParseVersion(lastVersion);
			if (verLast == null)
				return;

			// The application is outdated only when the installed version is strictly lower than
			// the online one.
			hasUpdates = (verCurrent.CompareTo(verLast) < 0);
			if (Log != null)
			{
				Log.Debug("Main.CheckUpdateVersionCurrent. Installed version: " + installedVersion);
				Log.Debug("Main.CheckUpdateVersionCurrent. Online version: " + lastVersion);
			}

			if (hasUpdates)
			{
				Invoke(new MethodInvoker(ShowAppUpdateAvailable));
			}

			// Set only once both application versions have parsed, before the component check
			// begins.
			stopEvent.Set();

			sharedDir = Regedit.ReadString(true, Programs.DVS_REG_ROOT, Programs.RVN.SharedDir.ToString(), "");
			sharedFile = sharedDir + "\\UpdateComponent.dll";
			componentVersion = null;
			try
			{
				// If the component file cannot be read, componentVersion stays null.
				FileVersionInfo verInf = FileVersionInfo.GetVersionInfo(sharedFile);
				componentVersion = verInf.ProductVersion;
			}
			catch (Exception e)
			{
				Log.Error("Main.CheckUpdateVersionCurrent. Catched exception" + e.ToString());
			}

			verCurrent = ParseVersion(componentVersion);
			if (verCurrent == null)
				return;

			verLast = ParseVersion(lastComponentVersion);
			if (verLast == null)
				return;

			hasComponentUpdates = (verCurrent.CompareTo(verLast) < 0);
			if (Log != null)
			{
				Log.Debug("Main.CheckUpdateVersionCurrent. Current version: " + componentVersion);
				Log.Debug("Main.CheckUpdateVersionCurrent. Online component version: " + lastComponentVersion);
			}

			if (String.IsNullOrEmpty(lastComponentVersion))
				return;

			if (!hasComponentUpdates)
				return;

			UiHelper helper = new UiHelper();
			helper.notifier = context;
			updateFile = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData), updateSubPath);

			try
			{
				WebClient webClient = new WebClient();
				try
				{
					webClient.DownloadFile(DvsUrls.UpdateDirectoryUrl + "UpdateComponent.dll", updateFile);
				}
				finally
				{
					if (webClient != null)
						webClient.Dispose();
				}
			}
			catch (Exception e)
			{
				Log.Error("Main.CheckUpdateVersionCurrent. Catched exception" + e.ToString());
				return;
			}

			// The new file is copied over the shared component, and a nonzero result code is
			// handed to the helper on the UI thread.
			helper.retCode = CopyUpdateFile(updateFile, sharedFile, true);
			if (helper.retCode != 0)
			{
				Invoke(new MethodInvoker(helper.Run));
			}
		}
	}
}
