using System.Media;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Helpers the programs share.
    /// </summary>
    public static class Functions
    {
        public enum FinishSound
        {
            FSND_SUCCESS,
            FSND_FAIL,
        }

        /// <summary>Plays the system sound that tells a job ended well (Asterisk) or badly (Hand).</summary>
        public static void PlayFinishSound(FinishSound sound)
        {
            (sound == FinishSound.FSND_SUCCESS ? SystemSounds.Asterisk : SystemSounds.Hand).Play();
        }
    }
}
