/*
 * Holds a photo's integer ID and caption in public fields, each exposed through a read-only
 * property.
 */
namespace MelvoRo.Droid.Adapters
{
    public class Photo
    {
        public int mPhotoID;
        public string mCaption;

        public int PhotoID
        {
            get { return mPhotoID; }
        }

        public string Caption
        {
            get { return mCaption; }
        }

    }
}
