using System;

namespace AlnoZa.Utils
{
    public static class Utils
    {
        /// <summary>Now, on the clock the download and conversion start times are stamped with (DateTime.Now), so that
        /// durations are the difference of the two.</summary>
        public static DateTime GetCurrentUtcTicks()
        {
            return DateTime.Now;
        }
    }
}
