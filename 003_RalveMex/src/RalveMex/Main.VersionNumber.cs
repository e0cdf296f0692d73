/*
 * Exposes localized message strings and LinkLabel link operations through object-typed static
 * accessors, and nests helpers for update handling. VersionNumber parses a stored version into
 * major and minor numbers and compares candidate versions against it. UpdateContext and UiHelper
 * show a message box and, for UiHelper, then exit the application.
 */
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.Utils;
using AlnoZa.AppFx;
using AlnoZa.YouTubeResources;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		internal static object GetMakeSureYouCanSuccessfully()
		{
			return Strings.MakeSureYouCanSuccessfully;
		}

		internal static object GetAccessVideoWithBrowser()
		{
			return Strings.AccessVideoWithBrowser;
		}

		/// <summary>
		/// The argument must be a LinkLabel; any other type throws InvalidCastException.
		/// </summary>
		internal static object GetLinks(object label)
		{
			return ((LinkLabel)label).Links;
		}

		internal static object AddLink(object links, int start, int length, object linkData)
		{
			return ((LinkLabel.LinkCollection)links).Add(start, length, linkData);
		}

		internal static object GetTemporarilyDisableSoftware()
		{
			return Strings.TemporarilyDisableSoftware;
		}

		internal static object GetIfNetworkBehindProxy()
		{
			return Strings.IfNetworkBehindProxy;
		}

		internal static object GetConfigureOurSoftware()
		{
			return Strings.ConfigureOurSoftware;
		}

		internal static object GetToUseProxy()
		{
			return Strings.ToUseProxy;
		}

		internal static object GetContactSupportTeam()
		{
			return Strings.ContactSupportTeam;
		}

		internal static object GetDescribeProblem()
		{
			return Strings.DescribeProblem;
		}

		internal static object GetContactInternetProvider()
		{
			return Strings.ContactInternetProvider;
		}

		internal class VersionNumber
		{
			private int major;
			private int minor;

			/// <summary>
			/// Splits at the last '.', with table text removed from the left part; if there is no
			/// dot or that part is empty, both fields stay 0, and unparsable parts also become 0.
			/// </summary>
			public VersionNumber(string version)
			{
				int separatorIndex = version.LastIndexOf('.');
				if (separatorIndex == -1)
					return;

				string part = version.Substring(0, separatorIndex).Replace(StringTable.Strings2.Get(43542), "");
				if (string.IsNullOrEmpty(part))
					return;

				if (!int.TryParse(part, out major))
					major = 0;

				part = version.Substring(separatorIndex + 1);
				if (!int.TryParse(part, out minor))
					minor = 0;
			}

			public bool IsNewerVersion(string version)
			{
				// Returns false when the table separator is missing, occurs twice, or ends the
				// string; int.Parse then throws FormatException if either side is not an integer.
				int separatorIndex = version.IndexOf(StringTable.Strings2.Get(43548));
				if (separatorIndex == -1)
					return false;
				if (version.IndexOf(StringTable.Strings2.Get(43554), separatorIndex + 1) != -1)
					return false;
				if (separatorIndex == version.Length - 1)
					return false;

				string majorText = version.Substring(0, separatorIndex);
				string minorText = version.Substring(separatorIndex + 1);
				return IsNewerThan(int.Parse(majorText), int.Parse(minorText));
			}

			/// <summary>
			/// Major decides first, then minor breaks a tie: against 3.14, (4,0) and (3,15) are
			/// newer, while (3,14) and (2,99) are not.
			/// </summary>
			public bool IsNewerThan(int majorValue, int minorValue)
			{
				if (majorValue > major)
					return true;
				return majorValue == major && minorValue > minor;
			}
		}

		private sealed class UpdateContext
		{
			public bool silent;
			public Main owner;

			public void ShowResult()
			{
				// Reports only when the download list has items and the update was not silent.
				if (owner.downloadView.Items.Count > 0 && !silent)
					MessageBox.Show(owner, Strings.DynUpdateApplied, StringTable.Strings2.Get(70590));
			}
		}

		private sealed partial class UiHelper
		{
			public UpdateContext notifier;
			public int retCode;

			public void Run()
			{
				// A return code of 2 exits without a message; any other code shows one first.
				if (retCode != 2)
					ShowMessage(notifier.owner, StringTable.Strings2.Get(70624), StringTable.Strings2.Get(70746));
				ExitApplication();
			}
		}
	}
}
