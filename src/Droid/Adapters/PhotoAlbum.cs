namespace MelvoRo.Droid.Adapters
{
    /// <summary>
    /// The album type of the RecyclerView adapters' mPhotoAlbum field; nothing reads it yet.
    /// </summary>
    public class PhotoAlbum
    {
    }
}
