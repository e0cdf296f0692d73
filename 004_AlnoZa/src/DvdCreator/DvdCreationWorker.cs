/*
 * Runs DVD video creation on a background worker and reports the outcome in a progress window.
 * StartCreation stores the files, preset and caller's UI culture, then bgw_DoWork waits briefly
 * for the progress display and calls CreateDvd. CreateDvd configures the wrapper for each file and
 * starts it; the wrapper reports through OnProgress and OnStatus. HandleError and CreateDvd write
 * the shared creationSucceeded and resultMessage fields, which ShowResult reads when Complete
 * fires; a successful run below stage 2 can then launch a burner program on the output folder.
 */
namespace DvdCreator
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Resources;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using AlnoZa.AppFx;
	using AlnoZa.Utils;
	using AlnoZa.Presets;
	using AlnoZa.AppFxApi;
	using AlnoZa.Resources;
	using AlnoZa.DVSDVDCreator;
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using AlnoZa.DialogForms;
	using SecureLoader;

	partial class DvdCreationWorker : WorkerBase
	{
		IList<string> filesToCreateDvd;

		Preset preset;

		/// <summary>
		/// Together with resultMessage this is the outcome ShowResult reports; resultMessage stays
		/// null until an error or success sets it.
		/// </summary>
		bool creationSucceeded;

		object resultMessage;

		object statusCallback;

		object progressCallback;

		/// <summary>
		/// Captured on the calling thread and applied to the worker thread, so loaded text follows
		/// the caller's language.
		/// </summary>
		object uiCulture;

		string outputDirectory;

		/// <summary>
		/// ShowResult and StartFollowingProgram treat 2 as the last stage, and 1 adds extra launch
		/// arguments.
		/// </summary>
		int stage;

		bool isPal;

		bool showProgressDialog;

		public DvdCreationWorker(ILogWriter logWriter)
		{
			InitializeComponent();

			if (logWriter == null)
				throw new ArgumentNullException(Loader.LoadEncryptedString(606));

			Log = logWriter;

			bgw.WorkerSupportsCancellation = true;

			Complete += new
			System.EventHandler<System.ComponentModel.RunWorkerCompletedEventArgs>
			(OnWorkerComplete);

			// The creator is set up before the progress and status delegates are registered below.
			CDvdCreatorWrapper.wr_create();

			// Held in fields, so the delegates stay referenced as long as the worker does.
			statusCallback = new OnStatusCallback(OnStatus);
			progressCallback = new OnProgressCallback(OnProgress);

			CDvdCreatorWrapper.wr_setProgressDelegate((OnProgressCallback)progressCallback);
			CDvdCreatorWrapper.wr_setStatusDelegate((OnStatusCallback)statusCallback);
		}

		void OnWorkerComplete(object sender, RunWorkerCompletedEventArgs e)
		{
			ShowResult(creationSucceeded, (string)resultMessage);
		}

		public string OutputDirectory
		{
			get { return outputDirectory; }
			set { outputDirectory = value; }
		}

		public int Stage
		{
			get { return stage; }
			set { stage = value; }
		}

		public bool IsPal
		{
			get { return isPal; }
			set { isPal = value; }
		}

		public bool ShowProgressDialog
		{
			get { return showProgressDialog; }
			set { showProgressDialog = value; }
		}

		/// <summary>
		/// Returns 0 at once; the result arrives later through OnWorkerComplete. RunWorkerAsync
		/// throws if bgw is still busy.
		/// </summary>
		public int StartCreation(IList<string> filesToCreateDVD, Preset preset)
		{
			this.preset = preset;
			filesToCreateDvd = filesToCreateDVD;

			uiCulture = Thread.CurrentThread.CurrentUICulture;

			bgw.RunWorkerAsync();

			return 0;
		}

		protected override void bgw_DoWork(object sender, DoWorkEventArgs e)
		{
			DvdCreationWorker worker;

			Thread.CurrentThread.CurrentUICulture = (System.Globalization.CultureInfo)uiCulture;

			worker = sender as DvdCreationWorker;

			// Polls up to 100 times at 20 ms, about two seconds, then continues whether or not the
			// display became ready.
			for (int i = 0; i < 100; i++)
			{
				Thread.Sleep(20);

				if (worker.iprogress == null || worker.iprogress.Ready)
					break;
			}

			if (worker.iprogress != null)
			{
				worker.iprogress.SetProgress(1);
				worker.iprogress.SetTotalProgress(1);
			}

			CreateDvd();
		}

		void CreateDvd()
		{
			string tempDirectory;

			// HandleError removes exactly these two title lines.
			iprogress.AddProcessString(new ProcessingString(OutputDirectory,
			iprogress.GetColor(ProgressColorKind.Title)),
			false);

			iprogress.AddProcessString(new ProcessingString(CommonData.DVDVideoCreation,
			iprogress.GetColor(ProgressColorKind.Title), true),
			false);

			tempDirectory = Path.Combine(OutputDirectory,
			Loader.LoadEncryptedString(652));

			TDVSAudioStreamOptions audioOptions = new TDVSAudioStreamOptions();

			audioOptions.nFormatType = preset.AudioFormat;
			audioOptions.nBitRate = preset.AudioBitrate;
			audioOptions.nSampleRate = preset.AudioSampleRate;
			audioOptions.nChannels = preset.AudioChannels;

			TDVSVideoStreamOptions videoOptions = new TDVSVideoStreamOptions();

			// Container and codec are fixed; size, rate and bitrate come from the preset.
			videoOptions.nContainerType = 8;
			videoOptions.nVideoCodecType = 70;

			videoOptions.nHeight = preset.VideoHeight;
			videoOptions.dFrameRate = preset.VideoFrameRate;
			videoOptions.nBitRate = preset.VideoBitrate;
			videoOptions.nWidth = preset.VideoWidth;

			// Only a frame rate of exactly 25 selects PAL; 30, for example, selects non-PAL.
			if (preset.VideoFrameRate == 25)
				CDvdCreatorWrapper.wr_setPal(true);
			else
				CDvdCreatorWrapper.wr_setPal(false);

			foreach (string file in filesToCreateDvd)
			{
				// wr_movieAdd fills movieId through ref; the same format options are added to
				// every movie.
				int movieId = 0;
				int videoStreamId = -1;
				int audioStreamId = -1;

				CDvdCreatorWrapper.wr_movieAdd(file, ref movieId);

				CDvdCreatorWrapper.wr_addOutputVideoFormat(movieId, videoStreamId, videoOptions);
				CDvdCreatorWrapper.wr_addOutputAudioFormat(movieId, audioStreamId, audioOptions);
			}

			// If the temporary folder cannot be created or set, the output folder serves as the
			// temporary folder.
			try
			{
				Directory.CreateDirectory(tempDirectory);
				CDvdCreatorWrapper.wr_setTmpDirectory(tempDirectory);
			}
			catch (Exception)
			{
				CDvdCreatorWrapper.wr_setTmpDirectory(OutputDirectory);
			}

			CDvdCreatorWrapper.wr_setOutputDirectory(OutputDirectory);

			try
			{
				CDvdCreatorWrapper.wr_start();
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return;
			}
			finally
			{
				// Runs after both success and failure; a failed recursive delete is ignored.
				try
				{
					Directory.Delete(tempDirectory, true);
				}
				catch (Exception)
				{
					/* failed to clear up temporary directory */
				}
			}

			// On cancel, creationSucceeded stays false and resultMessage is left unset. An error reported
			// through OnStatus keeps its failure result.
			if (cancelled || resultMessage != null)
				return;

			creationSucceeded = true;
			resultMessage = CommonData.ConversionCompleteSuccessful;
		}

		/// <summary>
		/// Swaps the two title lines for a plain output-folder line and records failure; OnStatus
		/// can call this while wr_start is still running.
		/// </summary>
		void HandleError(Exception ex)
		{
			iprogress.RemoveLastProcessString();
			iprogress.RemoveLastProcessString();
			iprogress.AddProcessString(OutputDirectory);

			creationSucceeded = false;
			resultMessage = CommonData.ConversionError;

			if (Log.IsErrorEnabled)
				Log.Error(Loader.LoadEncryptedString(688) + ex.Message);
		}

		/// <summary>
		/// Setting cancelled first stops OnProgress updates and makes ShowResult report nothing.
		/// </summary>
		public override void Cancel()
		{
			if (Log.IsDebugEnabled)
				Log.Debug(Loader.LoadEncryptedString(714));

			cancelled = true;
			CDvdCreatorWrapper.wr_cancel();
			bgw.CancelAsync();
			iprogress.HideAndClear();
		}

		void ShowResult(bool succeeded, string message)
		{
			// A successful PAL run at stage 2 only hides the progress window, with no message.
			if (succeeded && IsPal && Stage == 2)
			{
				iprogress.HideAndClear();
				return;
			}

			IsPal = false;

			if (cancelled)
				return;

			// The finish sound plays only when ShowProgressDialog is set.
			if (ShowProgressDialog)
			{
				if (succeeded)
					Functions.PlayFinishSound(Functions.FinishSound.FSND_SUCCESS);
				else
					Functions.PlayFinishSound(Functions.FinishSound.FSND_FAIL);
			}

			((FormProgress)iprogress).AddProcessString(
			message,
			succeeded ? FormProgress.CommonIcons.Success : FormProgress.CommonIcons.Error,
			iprogress.GetColor(succeeded ? ProgressColorKind.Success : ProgressColorKind.Error));

			iprogress.DisplayMode = ProgressDisplayMode.Finished;

			StartFollowingProgram();
		}

		void StartFollowingProgram()
		{
			string programPath;
			string arguments;
			Process process;

			// Nothing is launched after failure or at stage 2 or later.
			if (!creationSucceeded)
				return;

			if (Stage >= 2)
				return;

			programPath = null;

			try
			{
				// The burner's path comes from the registry; on a read error it is logged and
				// nothing runs.
				Regedit rk = new Regedit(Programs.APP_PATHS_REG_KEY, Regedit.HKEY.HKLM,
				false);
				programPath =
				rk.GetValue(Programs.ID.FreeDVDVideoBurner.ToString(), "");
			}
			catch (Exception)
			{
				if (Log.IsErrorEnabled)
					Log.Error(Loader.LoadEncryptedString(756));
				return;
			}

			if (!File.Exists(programPath))
				return;

			// Trims backslashes at both ends, so "D:\DVD\" becomes "D:\DVD".
			string directory = OutputDirectory.Trim('\\');
			arguments = string.Format(Loader.LoadEncryptedString(842),
			directory, Loader.LoadEncryptedString(864));

			// For stage 1 the built arguments are wrapped in a further format with an extra value.
			if (Stage == 1)
				arguments = string.Format(Loader.LoadEncryptedString(882),
				arguments, Loader.LoadEncryptedString(900));

			process = new Process();

			process.StartInfo.FileName = programPath;
			process.StartInfo.Arguments = arguments;

			process.Start();

			iprogress.HideAndClear();
		}

		/// <summary>
		/// The wrapper passes a fraction, scaled here to percent: 0.42 becomes 42. DoEvents keeps
		/// the window responsive, and 0 is always returned.
		/// </summary>
		int OnProgress(double progress)
		{
			progress *= 100;

			if (!cancelled)
				iprogress.SetProgress(progress);

			System.Windows.Forms.Application.DoEvents();

			return 0;
		}

		int OnStatus(int status, int code)
		{
			Exception error;

			// Status 6 counts as an error; its code is appended to the logged message, and any
			// other status is ignored.
			if (status == 6)
			{
				error = new Exception(Loader.LoadEncryptedString(922) + code);
				HandleError(error);
			}

			return 0;
		}
	}
}
