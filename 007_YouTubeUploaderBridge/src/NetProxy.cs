/*
 * Carries proxy settings (address, port, user name and password) as properties over private fields
 * that start empty or zero, and IsEmpty tells whether a proxy was set.
 */
using System;
using System.Runtime.InteropServices;

namespace YouTubeUploaderBridge
{  
    [ComVisible(false)]
    class NetProxy
    {

        public NetProxy() 
        { 
            m_nPort = 0;
            m_strAddress = m_strUserName = m_strUserPassword = string.Empty; 
        }
        
        public int Port
        {
            get { return m_nPort; }
            set { m_nPort = value; }
        }

		public string Address
		{
			get { return m_strAddress; }
			set { m_strAddress = value; }
		}

		public string UserName
		{
			get { return m_strUserName; }
			set { m_strUserName = value; }
		}

		public string UserPassword
		{
			get { return m_strUserPassword; }
			set { m_strUserPassword = value; }
		}

        /// <summary>
        /// True only when the address is null or empty and the port is zero, so an address with
        /// port 0 or a port with no address counts as set. User name and password are not checked.
        /// </summary>
        public System.Boolean IsEmpty()
        {
            return 
            ( 
                     string.IsNullOrEmpty(m_strAddress)
                  && 0 == m_nPort
            );
        }

        private int m_nPort;
        private string m_strAddress;
		private string m_strUserName;
		private string m_strUserPassword;    
    }
}
