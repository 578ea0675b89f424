// Stand-in of Xamarin.FFImageLoading: LoadUrl(...).Into(view) shows the loading placeholder,
// downloads the url with its retries, and sets the picture's url and bytes on the view on the UI
// thread, or the error placeholder when every try failed. Decoding and down-sampling are the
// renderer's part and are not rebuilt.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Views;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public class ImageService
    {
        static readonly HttpClient client = new HttpClient();

        public static ImageService Instance { get; } = new ImageService();

        public TaskParameter LoadUrl(string url) => new TaskParameter(url);

        internal static Task<byte[]> Download(string url) => client.GetByteArrayAsync(url);
    }
}

namespace FFImageLoading.Work
{
    public enum ImageSource { Filepath, Url, ApplicationBundle, CompiledResource }

    public class TaskParameter
    {
        readonly string url;
        int retries, retryDelay;
        string loading, error;

        internal TaskParameter(string url) { this.url = url; }

        public TaskParameter Retry(int retryCount, int millisecondDelay) { retries = retryCount; retryDelay = millisecondDelay; return this; }
        public TaskParameter DownSample(int width, int height) => this;
        public TaskParameter LoadingPlaceholder(string path, ImageSource source) { loading = path; return this; }
        public TaskParameter ErrorPlaceholder(string path, ImageSource source) { error = path; return this; }

        public async void Into(ImageViewAsync imageView)
        {
            imageView.Picture = loading;
            imageView.Bytes = null;
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    imageView.Bytes = await ImageService.Download(url);
                    imageView.Picture = url;
                    return;
                }
                catch (Exception) when (attempt < retries)
                {
                    await Task.Delay(retryDelay);
                }
                catch (Exception)
                {
                    imageView.Picture = error;
                    return;
                }
            }
        }
    }
}

namespace FFImageLoading.Views
{
    public class ImageViewAsync : Android.Widget.ImageView
    {
        public ImageViewAsync(Android.Content.Context context) : base(context) { }
    }
}
