// Stands in for the native GarreVik download engine, the COM class CVideoDownloaderClass of
// 002_AlnoZaGarreVik, which can't be created here (no COM). It classifies, opens and saves plain
// HTTP(S) addresses with WebRequest/WebClient and keeps the last error code; the members no caller
// uses throw NotSupportedException.
using System;
using System.IO;
using System.Net;
using AlnoZa.GarreVik;

namespace Stubs
{
    public class GarreVikEngine : IGarreVik
    {
        private string openedUrl;
        private TInternalErrorCode lastError;

        public TGeneralUrlInfo GetGeneralInfoAboutUrl(string bstrUrl, bool asPlaylist)
        {
            var info = new TGeneralUrlInfo { Type = URLType.YT_URL_ERROR };
            Uri uri;
            if (string.IsNullOrEmpty(bstrUrl))
                lastError = TInternalErrorCode.K_EMPTY_URL;
            else if (!Uri.TryCreate(bstrUrl, UriKind.Absolute, out uri))
                lastError = TInternalErrorCode.K_INVALID_URL;
            else if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                info.Type = URLType.YT_URL_NOT_SUPPORTED;
                lastError = TInternalErrorCode.K_PROTOCOL_NOT_SUPPORTED;
            }
            else
            {
                info.Type = URLType.YT_URL_VIDEO;
                info.strTitle = Path.GetFileNameWithoutExtension(uri.AbsolutePath);
                info.nItemCount = 1;
                lastError = TInternalErrorCode.K_SUCCESS;
            }
            return info;
        }

        public void Open(string sUrl)
        {
            openedUrl = null;
            if (GetGeneralInfoAboutUrl(sUrl, false).Type != URLType.YT_URL_VIDEO)
                return;
            try
            {
                using (var response = WebRequest.Create(sUrl).GetResponse())
                    openedUrl = response.ResponseUri.AbsoluteUri;
            }
            catch (WebException e)
            {
                lastError = e.Status == WebExceptionStatus.ProtocolError ? TInternalErrorCode.K_SERVER_REFUSED_REQUEST : TInternalErrorCode.K_HTTP_SEND_REQUEST_FAILED;
            }
        }

        public void Save(string sPATH, uint ulItem)
        {
            if (openedUrl == null || ulItem != 0)
            {
                // After a failed Open, its error stands.
                if (openedUrl != null || lastError == TInternalErrorCode.K_SUCCESS)
                    lastError = TInternalErrorCode.K_INVALID_PARAMETER;
                return;
            }
            try
            {
                using (var client = new WebClient())
                    client.DownloadFile(openedUrl, sPATH);
                lastError = TInternalErrorCode.K_SUCCESS;
            }
            catch (WebException)
            {
                lastError = TInternalErrorCode.K_CANNOT_DOWNLOAD_FILE_CONTENT;
            }
        }

        public uint GetLastErrorCode() { return (uint)lastError; }

        public uint OpenEx(string bstrUrl) { throw new NotSupportedException(); }
        public uint OpenFast(string bstrUrl) { throw new NotSupportedException(); }
        public void SaveByRules(string bstrPath) { throw new NotSupportedException(); }
        public void WaitForSaveEnd(int Timeout) { throw new NotSupportedException(); }
        public void Pause() { throw new NotSupportedException(); }
        public void Resume(bool Async) { throw new NotSupportedException(); }
        public void Stop() { throw new NotSupportedException(); }
        public void SetProxy(string Server, int Port, string Login, string Password) { throw new NotSupportedException(); }
        public void SetProxyEx(string Server, int Port, string Login, string Password, TProxyType nProxyType) { throw new NotSupportedException(); }
        public string GetActualUrl() { throw new NotSupportedException(); }
        public uint get_Width(uint nItemIndex) { throw new NotSupportedException(); }
        public uint get_Height(uint nItemIndex) { throw new NotSupportedException(); }
        public string get_URL(uint nItemIndex) { throw new NotSupportedException(); }
        public WebMediaFormatType get_MediaFormat(uint nItemIndex) { throw new NotSupportedException(); }
        public string get_UploadedByUser(uint nItemIndex) { throw new NotSupportedException(); }
        public string get_Artist(uint nItemIndex) { throw new NotSupportedException(); }
        public string get_Category(uint nItemIndex) { throw new NotSupportedException(); }
        public string get_Tags(uint nItemIndex) { throw new NotSupportedException(); }
        public string get_Description(uint nItemIndex) { throw new NotSupportedException(); }
        public long get_ViewCount(uint nItemIndex) { throw new NotSupportedException(); }
        public long get_UsersWhoLikeCount(uint nItemIndex) { throw new NotSupportedException(); }
        public long get_UsersWhoDontLikeCount(uint nItemIndex) { throw new NotSupportedException(); }
        public TPastTime get_AddingToListDate(uint nItemIndex) { throw new NotSupportedException(); }
        public TInternalErrorCode ToInternalErrorCode(uint nErrorCode) { throw new NotSupportedException(); }
        public string GetNormalizedUrl() { throw new NotSupportedException(); }
        public string ParseUrlFromText(string bstrText) { throw new NotSupportedException(); }
        public bool ValidateUrl(string sUrl) { throw new NotSupportedException(); }
        public bool ValidateHttpUrl(string sUrl) { throw new NotSupportedException(); }
        public bool ValidateTextWithUrl(string bstrUrl) { throw new NotSupportedException(); }
        public URLType ParseUrlType(string strUrl) { throw new NotSupportedException(); }
        public int GetUrlType(string strUrl, out uint Subtype) { throw new NotSupportedException(); }
        public int detectUrlType(string strUrl, out string pActualUrl, out uint Subtype) { throw new NotSupportedException(); }
        public string GetProperty(string bstrName) { throw new NotSupportedException(); }
        public void SetProperty(string bstrName, string bstrValue) { throw new NotSupportedException(); }
        public string GetLastErrorMessage() { throw new NotSupportedException(); }
        public string GetPropertyForFile(uint nFileIndex, string bstrName) { throw new NotSupportedException(); }
        public void SetPropertyForFile(uint nFileIndex, string bstrName, string bstrValue) { throw new NotSupportedException(); }
        public uint GetLastErrorCodeForFile(uint nFileIndex) { throw new NotSupportedException(); }
        public string GetLastErrorMessageForFile(uint nFileIndex) { throw new NotSupportedException(); }
        public uint GetNumberOfConnections() { throw new NotSupportedException(); }
        public uint GetMaxNumberOfConnections() { throw new NotSupportedException(); }
        public void SetNumberOfConnections(uint nNOC) { throw new NotSupportedException(); }
        public TDownloadStatistics GetDownloadStatistics() { throw new NotSupportedException(); }
        public int GetDownloadRulesCount() { throw new NotSupportedException(); }
        public void GetDownloadRule(int nItemIndex, out WebMediaFormatType peMediaFormat, out int pnFrameWidth, out int pnFrameHeight) { throw new NotSupportedException(); }
        public void AddDownloadRule(WebMediaFormatType eMediaFormat, int nFrameWidth, int nFrameHeight) { throw new NotSupportedException(); }
        public void ClearDownloadRules() { throw new NotSupportedException(); }
    }
}
