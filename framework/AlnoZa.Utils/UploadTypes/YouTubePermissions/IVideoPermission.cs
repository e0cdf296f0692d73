namespace AlnoZa.Utils.UploadTypes.YouTubePermissions
{
    /// <summary>
    /// One permission of an uploaded video; VideoOptions.Permissions holds a list of them.
    /// </summary>
    public interface IVideoPermission
    {
    }
}
