/*
 * Drives the DVD creation from a console entry point. The progress window's message loop hosts the
 * work, which starts once the window is shown. The worker's Complete handler prints the window's
 * lines, sets the exit code from whether the success text is among them, and closes the window so
 * Application.Run returns.
 */
using System;
using System.Windows.Forms;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Utils;
using DvdCreator;

namespace DvdCreatorExample
{
    /// <summary>
    /// Makes a DVD folder from two video files with the progress window shown, then prints the window's lines.
    /// Usage: DvdCreatorExample.exe output-folder video1 video2
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Writes each log level to the console with its level as a prefix; trace is reported as
        /// off and its messages are dropped.
        /// </summary>
        class ConsoleLog : ILogWriter
        {
            public bool IsDebugEnabled { get { return true; } }
            public bool IsErrorEnabled { get { return true; } }
            public void Debug(string message) { Console.WriteLine("debug: " + message); }
            public void Error(string message) { Console.WriteLine("error: " + message); }
            public bool IsWarningEnabled { get { return true; } }
            public bool IsInfoEnabled { get { return true; } }
            public bool IsTraceEnabled { get { return false; } }
            public void Warning(string message) { Console.WriteLine("warning: " + message); }
            public void Info(string message) { Console.WriteLine("info: " + message); }
            public void Trace(string message) { }
        }

        [STAThread]
        static int Main(string[] args)
        {
            FormProgress progress = new FormProgress();
            DvdCreationWorker worker = new DvdCreationWorker(new ConsoleLog());
            worker.iprogress = progress;
            worker.OutputDirectory = args[0];
            worker.Stage = 2;   // below 2 the disc-burner tool would be started afterwards
            worker.ShowProgressDialog = true;

            // PAL output: 720x576 at 25 frames per second, 6,000,000 bit/s video, and 192,000
            // bit/s stereo audio at 48,000 Hz.
            Preset pal = new Preset { VideoWidth = 720, VideoHeight = 576, VideoFrameRate = 25, VideoBitrate = 6000000,
                AudioFormat = 1, AudioBitrate = 192000, AudioSampleRate = 48000, AudioChannels = 2 };
            bool succeeded = false;
            // The handler sets a captured local, which Main reads after the message loop ends.
            worker.Complete += delegate
            {
                foreach (string line in progress.ProcessStrings)
                    Console.WriteLine(line);
                succeeded = Array.IndexOf(progress.ProcessStrings, AlnoZa.Resources.CommonData.ConversionCompleteSuccessful) >= 0;
                progress.Close();
            };
            // Starting from Shown means the progress window is already on screen when the work
            // begins.
            progress.Shown += delegate { worker.StartCreation(new[] { args[1], args[2] }, pal); };
            Application.Run(progress);
            // Exit code 0 only when the success line was found, otherwise 1.
            return succeeded ? 0 : 1;
        }
    }
}
