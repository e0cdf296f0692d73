using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.Utils;
using DvdCreator;
using SecureLoader;
using Xunit;

namespace Tests
{
    public class DvdCreatorTests : IDisposable
    {
        /// <summary>
        /// Only errors are kept, so tests can assert on the one error logged. Every level reports
        /// enabled.
        /// </summary>
        class MemoryLog : ILogWriter
        {
            public readonly List<string> Errors = new List<string>();
            public bool IsDebugEnabled { get { return true; } }
            public bool IsErrorEnabled { get { return true; } }
            public void Debug(string message) { }
            public void Error(string message) { Errors.Add(message); }
            public bool IsWarningEnabled { get { return true; } }
            public bool IsInfoEnabled { get { return true; } }
            public bool IsTraceEnabled { get { return true; } }
            public void Warning(string message) { }
            public void Info(string message) { }
            public void Trace(string message) { }
        }

        /// <summary>
        /// xunit builds a new instance per test, so each test gets its own folder, which Dispose
        /// deletes.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "DvdCreatorTests-" + Guid.NewGuid());
        readonly string output;
        readonly MemoryLog log = new MemoryLog();
        readonly FormProgress progress = new FormProgress();

        public DvdCreatorTests()
        {
            output = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
        }

        public void Dispose()
        {
            progress.Dispose();
            Directory.Delete(folder, true);
        }

        string Movie(string name)
        {
            string path = Path.Combine(folder, name);
            // 300000 bytes of repeating 0..255, so output sizes can be checked against the input.
            File.WriteAllBytes(path, Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray());
            return path;
        }

        string TempFolder { get { return Path.Combine(output, Loader.LoadEncryptedString(652)); } }
        string VideoTs { get { return Path.Combine(output, "VIDEO_TS"); } }
        /// <summary>
        /// The last progress text is the final outcome.
        /// </summary>
        string Result { get { return progress.ProcessStrings.Last(); } }

        void Run(double frameRate, Action<DvdCreationWorker> afterStart, params string[] files)
        {
            DvdCreationWorker worker = new DvdCreationWorker(log) { iprogress = progress, OutputDirectory = output, Stage = 2 };
            ManualResetEvent done = new ManualResetEvent(false);
            worker.Complete += delegate { done.Set(); };
            worker.StartCreation(files, new Preset { VideoWidth = 720, VideoHeight = 480, VideoFrameRate = frameRate });
            afterStart?.Invoke(worker);
            // The form put a window-message context on this thread: Complete comes through its messages.
            for (int i = 0; i < 3000 && !done.WaitOne(10); i++)
                Application.DoEvents();
            // This fails the test if Complete never came within the bound.
            Assert.True(done.WaitOne(0));
        }

        [Fact]
        public void TwoMoviesMakeADvdFolderAndTheTemporaryFolderIsRemoved()
        {
            Run(25, null, Movie("a.mpg"), Movie("b.mpg"));

            Assert.Equal(CommonData.ConversionCompleteSuccessful, Result);
            // The ordinal sort fixes the order regardless of culture. Two movies give two VTS
            // title sets.
            Assert.Equal(new[] { "VIDEO_TS.IFO", "VTS_01_1.VOB", "VTS_02_1.VOB" },
                Directory.GetFiles(VideoTs).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            // The second movie is copied byte for byte: 300000, the same as its input.
            Assert.Equal(300000, new FileInfo(Path.Combine(VideoTs, "VTS_02_1.VOB")).Length);
            Assert.False(Directory.Exists(TempFolder));
        }

        [Theory]
        [InlineData(25, "PAL")]
        [InlineData(29.97, "NTSC")]
        public void OnlyTwentyFiveFramesPerSecondIsPal(double frameRate, string standard)
        {
            Run(frameRate, null, Movie("a.mpg"));

            // The IFO's first line names the standard, so 29.97 must come out NTSC.
            Assert.Equal(standard, File.ReadLines(Path.Combine(VideoTs, "VIDEO_TS.IFO")).First());
        }

        [Fact]
        public void AnUnreadableMovieIsReportedAndTheTemporaryFolderIsRemoved()
        {
            Run(25, null, Movie("a.mpg"), Path.Combine(folder, "missing.mpg"));

            Assert.Equal(CommonData.ConversionError, Result);
            // Exactly one error is logged, and it names the missing file.
            Assert.Contains("missing.mpg", Assert.Single(log.Errors));
            Assert.False(Directory.Exists(TempFolder));
            Assert.False(Directory.Exists(VideoTs));
        }

        [Fact]
        public void AFailureStatusFromTheEngineGivesTheFailureResult()
        {
            // A file in the place of VIDEO_TS: the engine cannot write the disc and reports status 6.
            File.WriteAllText(VideoTs, "");

            Run(25, null, Movie("a.mpg"));

            Assert.Equal(CommonData.ConversionError, Result);
            Assert.StartsWith(Loader.LoadEncryptedString(688) + Loader.LoadEncryptedString(922), Assert.Single(log.Errors));
        }

        [Fact]
        public void CancelLeavesNoSuccess()
        {
            // Cancel comes right after StartCreation, before any messages are pumped.
            Run(25, worker => worker.Cancel(), Movie("a.mpg"), Movie("b.mpg"));

            Assert.DoesNotContain(CommonData.ConversionCompleteSuccessful, progress.ProcessStrings);
            Assert.False(Directory.Exists(VideoTs));
        }
    }
}
