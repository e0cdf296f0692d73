// Stands in for the native DVD authoring engine (AlnoZa.DVSDVDCreator.CDvdCreatorWrapper and its wr_* calls) that
// 004_AlnoZa drives. It needs 004's callback delegates and option structs, so it is compiled into 004's assembly
// (004_AlnoZa/AlnoZa.DvdCreator.csproj includes it; Stubs.csproj leaves it out).
// It encodes nothing: each movie's data becomes one title set (VIDEO_TS\VTS_nn_1.VOB) and VIDEO_TS.IFO lists the
// video standard and each title with its options.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AlnoZa.DVSDVDCreator
{
    public static class CDvdCreatorWrapper
    {
        // Codes passed to the status delegate.
        const int StatusStarted = 1, StatusFinished = 5, StatusFailed = 6;

        class Movie
        {
            public string File;
            public TDVSVideoStreamOptions Video;
            public TDVSAudioStreamOptions Audio;
        }

        static List<Movie> movies = new List<Movie>();
        static OnProgressCallback progress;
        static OnStatusCallback status;
        static bool pal;
        static string tmpDirectory;
        static string outputDirectory;
        static volatile bool cancelRequested;

        /// <summary>Starts a new disc: no movies, NTSC, no cancel.</summary>
        public static void wr_create()
        {
            movies = new List<Movie>();
            pal = false;
            cancelRequested = false;
        }

        public static void wr_setProgressDelegate(OnProgressCallback callback) { progress = callback; }
        public static void wr_setStatusDelegate(OnStatusCallback callback) { status = callback; }
        public static void wr_setPal(bool isPal) { pal = isPal; }
        public static void wr_setTmpDirectory(string directory) { tmpDirectory = directory; }
        public static void wr_setOutputDirectory(string directory) { outputDirectory = directory; }
        public static void wr_cancel() { cancelRequested = true; }

        public static void wr_movieAdd(string file, ref int movieId)
        {
            movieId = movies.Count;
            movies.Add(new Movie { File = file });
        }

        public static void wr_addOutputVideoFormat(int movieId, int streamId, TDVSVideoStreamOptions options)
        {
            movies[movieId].Video = options;
        }

        public static void wr_addOutputAudioFormat(int movieId, int streamId, TDVSAudioStreamOptions options)
        {
            movies[movieId].Audio = options;
        }

        /// <summary>
        /// Makes the disc: copies the movies into the temporary folder (reporting the share of all bytes done), then moves
        /// them into the output folder's VIDEO_TS and writes VIDEO_TS.IFO. A movie that cannot be read throws; an output
        /// that cannot be written is reported as status 6 with the error's HRESULT. On cancel it stops and writes nothing.
        /// </summary>
        public static void wr_start()
        {
            status(StatusStarted, 0);

            long total = 0, done = 0;
            foreach (Movie movie in movies)
                total += new FileInfo(movie.File).Length;

            byte[] buffer = new byte[1 << 20];
            List<string> titles = new List<string>();
            for (int i = 0; i < movies.Count && !cancelRequested; i++)
            {
                string title = Path.Combine(tmpDirectory, string.Format("VTS_{0:00}_1.VOB", i + 1));
                using (FileStream input = File.OpenRead(movies[i].File))
                using (FileStream output = File.Create(title))
                {
                    int read;
                    while (!cancelRequested && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        progress((double)done / total);
                    }
                }
                titles.Add(title);
            }

            if (cancelRequested)
                return;

            try
            {
                string videoTs = Directory.CreateDirectory(Path.Combine(outputDirectory, "VIDEO_TS")).FullName;
                StringBuilder ifo = new StringBuilder().AppendLine(pal ? "PAL" : "NTSC");
                for (int i = 0; i < titles.Count; i++)
                {
                    string target = Path.Combine(videoTs, Path.GetFileName(titles[i]));
                    File.Delete(target);
                    File.Move(titles[i], target);
                    Movie m = movies[i];
                    ifo.AppendFormat("{0}\t{1}x{2} {3} fps {4} bit/s (codec {5}, container {6})\taudio format {7} {8} Hz {9} ch {10} bit/s",
                        Path.GetFileName(m.File), m.Video.nWidth, m.Video.nHeight, m.Video.dFrameRate, m.Video.nBitRate,
                        m.Video.nVideoCodecType, m.Video.nContainerType, m.Audio.nFormatType, m.Audio.nSampleRate,
                        m.Audio.nChannels, m.Audio.nBitRate).AppendLine();
                }
                File.WriteAllText(Path.Combine(videoTs, "VIDEO_TS.IFO"), ifo.ToString());
            }
            catch (Exception ex)
            {
                status(StatusFailed, ex.HResult);
                return;
            }

            status(StatusFinished, 0);
        }
    }
}
