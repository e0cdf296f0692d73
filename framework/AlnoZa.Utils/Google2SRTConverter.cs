/*
 * Reads a timed-text XML captions file, turns each text element into a numbered SubRip cue whose
 * end is its start plus its duration, and writes all the cues to the .srt file as UTF-8.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace AlnoZa.Utils
{
    /// <summary>Writes a video's captions as downloaded from the site (timed-text XML: &lt;text start="s" dur="s"&gt;) as a
    /// SubRip (.srt) file.</summary>
    public static class Google2SRTConverter
    {
        public static void SaveToSrt(string sourceFile, string srtFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(sourceFile);
            StringBuilder srt = new StringBuilder();
            int number = 0;
            foreach (XmlElement text in doc.GetElementsByTagName("text"))
            {
                // A missing or unparsable start or dur counts as 0 seconds, so such a cue starts
                // at zero or has no length.
                double start = Seconds(text.GetAttribute("start"));
                double duration = Seconds(text.GetAttribute("dur"));
                srt.Append(++number).Append("\r\n");
                srt.Append(Time(start)).Append(" --> ").Append(Time(start + duration)).Append("\r\n");
                srt.Append(WebUtility.HtmlDecode(text.InnerText).Trim()).Append("\r\n\r\n");
            }
            File.WriteAllText(srtFile, srt.ToString(), Encoding.UTF8);
        }

        private static double Seconds(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static string Time(double seconds)
        {
            // Hours come from TotalHours, so they keep counting past a day; 3725.5 seconds gives
            // 01:02:05,500.
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:00}:{1:00}:{2:00},{3:000}", (int)t.TotalHours, t.Minutes, t.Seconds, t.Milliseconds);
        }
    }
}
