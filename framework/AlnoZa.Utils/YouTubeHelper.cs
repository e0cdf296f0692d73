using System;
using System.Globalization;

namespace AlnoZa.Utils
{
    public class YouTubeHelper
    {
        /// <summary>The watch page of a video id ("https://www.youtube.com/watch?v=ID"); shortForm: "https://youtu.be/ID".</summary>
        public string makeVideoUrl(string videoId, bool shortForm)
        {
            return shortForm ? "https://youtu.be/" + videoId : "https://www.youtube.com/watch?v=" + videoId;
        }

        public enum YoutubeTopListType
        {
            /// <summary>The week's most watched videos; the week starts on Monday.</summary>
            WeeklyTop,
            /// <summary>The Billboard Hot 20 chart, dated by its Saturday.</summary>
            Billboard20,
        }

        /// <summary>The date ("yyyy-MM-dd") of the latest list of that kind, the part of its page's address that changes:
        /// the last Monday for WeeklyTop, the last Saturday for Billboard20 (today when it is that day).</summary>
        public static string GetYouTubeTopListsDateString(YoutubeTopListType type)
        {
            DayOfWeek day = type == YoutubeTopListType.WeeklyTop ? DayOfWeek.Monday : DayOfWeek.Saturday;
            DateTime date = DateTime.Today;
            while (date.DayOfWeek != day)
                date = date.AddDays(-1);
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
