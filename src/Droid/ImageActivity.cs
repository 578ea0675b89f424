/*
 * Shows one picture, loaded by FFImageLoading from the url in the avatorUrl extra into the
 * fullImage view, with bundled placeholder images while it loads and if it fails.
 */
using Android.App;
using Android.OS;
using FFImageLoading;
using FFImageLoading.Views;
using FFImageLoading.Work;

namespace MelvoRo.Droid
{
    /// <summary>
    /// A picture at full size; the extra avatorUrl is its url.
    /// </summary>
    [Activity(Label = "")]
    public class ImageActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Image);
            // Up to three retries, 200 ms apart, before the error placeholder stays.
            ImageService.Instance.LoadUrl(Intent.Extras.GetString("avatorUrl"))
                .Retry(3, 200)
                .LoadingPlaceholder("Images/placeholder.jpg", ImageSource.ApplicationBundle)
                .ErrorPlaceholder("Images/missing.jpg", ImageSource.ApplicationBundle)
                .Into(FindViewById<ImageViewAsync>(Resource.Id.fullImage));
        }
    }
}
