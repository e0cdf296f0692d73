/*
 * Groups the settings for one video upload as get/set properties over private fields: a numeric
 * id, file path, title, description, category, tags and a permission list. Strings start empty and
 * the id starts at zero.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

using AlnoZa.Utils.UploadTypes.YouTubePermissions;

namespace YouTubeUploaderBridge
{
    /// <summary>
    /// ComVisible(false) hides this class from COM clients.
    /// </summary>
    [ComVisible(false)]
    class VideoOptions
    {
        public VideoOptions()
        { 
            m_nId = 0;
            m_strFilePath = m_strTitle = m_strDescription = m_strCategory = m_strTags = string.Empty;
            // Permissions start as null rather than an empty list, so a reader must check for null
            // before iterating.
            m_aPermissions = null;
        }

        public ulong Id
        {
            get { return m_nId; }
            set { m_nId = value; }
        }

        public string FilePath
        {
            get { return m_strFilePath; }
            set { m_strFilePath = value; }
        }

        public string Title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; }
        }

        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public string Category
        {
            get { return m_strCategory; }
            set { m_strCategory = value; }
        }

        /// <summary>
        /// Tags are kept as one string, not a collection.
        /// </summary>
        public string Tags
        {
            get { return m_strTags; }
            set { m_strTags = value; }
        }

        /// <summary>
        /// The setter stores the caller's list reference itself, so later changes to that list show
        /// through this property.
        /// </summary>
        public List<IVideoPermission> Permissions
        {
            get { return m_aPermissions; }
            set { m_aPermissions = value; }
        }

        private ulong m_nId;
        private string m_strFilePath;
        private string m_strTitle;
        private string m_strDescription;
        private string m_strCategory;
        private string m_strTags;
        private List<IVideoPermission> m_aPermissions;
    }
}
