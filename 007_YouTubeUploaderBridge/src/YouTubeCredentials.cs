/*
 * Holds a user name, channel name and password as properties over private fields, and the class is
 * hidden from COM.
 */
using System.Runtime.InteropServices;


namespace YouTubeUploaderBridge
{
    [ComVisible(false)]
    class YoutubeCredentials
    {

        public YoutubeCredentials()
        {
            // All three fields start as empty strings, so no getter returns null unless a caller
            // assigns null.
            m_strUserName = m_strUserChannelName = m_strUserPassword = string.Empty;
        }

        public string UserName
        {
            get { return m_strUserName; }
            set { m_strUserName = value; }
        }

        public string UserChannelName
        {
            get { return m_strUserChannelName; }
            set { m_strUserChannelName = value; }
        }

        public string UserPassword
        {
            get { return m_strUserPassword; }
            set { m_strUserPassword = value; }
        }

        private string m_strUserName;
        private string m_strUserChannelName;
        private string m_strUserPassword;
    }
}
