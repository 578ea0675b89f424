/*
 * Binds the list from ScheduleManager.GetSchedules to RecyclerView cards, each showing a
 * downloaded image and the schedule's Tag text. Tapping a card raises ItemClick with the position
 * stored in the card's Tag. Tapping the image opens ImageActivity with the "/original" form of the
 * image URL. Long-pressing the image shows a popup whose save and share items download that URL,
 * write it into a folder named after the app on external storage, then broadcast a media scan or
 * open a share chooser. update reloads the list but does not notify the RecyclerView itself.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Work;
using MelvoRo.BL;
using MelvoRo.BL.Managers;
using MelvoRo.Droid.Screens;
using System;
using System.Collections.Generic;
using System.Net;


namespace MelvoRo.Droid.Adapters
{
    /// <summary>
    /// Positions passed in by the RecyclerView index directly into schedules, so ItemCount and
    /// OnBindViewHolder must read the same list.
    /// </summary>
    public class ScheduleAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Captured once from the fragment at construction and later used to start the share
        /// chooser.
        /// </summary>
        protected Activity context;
        protected IList<Schedule> schedules;
        public PhotoAlbum mPhotoAlbum;




        /// <summary>
        /// Raised with the adapter position of the tapped card.
        /// </summary>
        public event EventHandler<int> ItemClick;

        public ScheduleAdapter(Fragment schedulesFragment)
        {
            context = schedulesFragment.Activity;
            // The list is loaded eagerly, so the first layout pass already has data to bind.
            schedules = ScheduleManager.GetSchedules();
        }

        public void update()
        {
            // Only the reference is replaced; the RecyclerView keeps showing old rows until a
            // notify method is called on this adapter.
            schedules = ScheduleManager.GetSchedules();
        }


        public override int ItemCount
        {
            get
            {
                // A null list reports zero items, so OnBindViewHolder is never asked to index it.
                if (schedules == null)
                    return 0;
                return schedules.Count;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView adds item views to its parent itself.
            View itemView = LayoutInflater.From(parent.Context).
                Inflate(Resource.Layout.Schedule_Card, parent, false);


            // Subscribed once per created view rather than per bind, so recycled views never
            // accumulate duplicate card-click handlers.
            itemView.Click += view_Click;

            return new ViewHolder(itemView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast succeeds because OnCreateViewHolder only ever creates this ViewHolder type.
            var viewHolder = holder as ViewHolder;
            Schedule si = schedules[position];

            // Retries up to 3 times 200 ms apart, decodes at 400 by 268, and shows bundled images
            // while loading and on failure.
            ImageService.Instance.LoadUrl(si.AvatorUrl)
                .Retry(3, 200)
                .DownSample(400, 268)
                .LoadingPlaceholder("Images/placeholder.jpg", ImageSource.ApplicationBundle)
                .ErrorPlaceholder("Images/missing.jpg", ImageSource.ApplicationBundle)
                .Into( viewHolder.Image );



            viewHolder.CreatedAt.Text = schedules[position].Tag;
            // Rewritten on every bind, so a recycled card reports its current row to view_Click
            // rather than the row it first showed.
            viewHolder.ItemView.Tag = position;

            viewHolder.Image.LongClickable = true;

            // Every "/medium" segment becomes "/original", so ".../medium/a.jpg" yields
            // ".../original/a.jpg"; a null AvatorUrl throws here.
            viewHolder.urlOriginal = si.AvatorUrl.Replace("/medium", "/original");


            // The tap handler is attached once per recycled image view. It reads urlOriginal from
            // the holder at tap time, so it always opens the row that is currently bound.
            // The long-press handler below is attached once in the same way.
            bool firstBind = !viewHolder.Image.HasOnClickListeners;
            if (!viewHolder.Image.HasOnClickListeners)
            {
                viewHolder.Image.Click += (sender, e) =>
                {
                    var view = (View)sender;
                    Intent intent = new Intent(view.Context,
                        typeof(ImageActivity));
                    // urlOriginal is read from the holder when the tap happens, not when the
                    // handler was attached.
                    intent.PutExtra("avatorUrl", viewHolder.urlOriginal);
                    view.Context.StartActivity(intent);
                };
            }



            // firstBind was taken before the Click subscription, because that subscription makes
            // HasOnClickListeners true and testing it again here would never attach the long-press
            // handler.
            if (firstBind)
            viewHolder.Image.LongClick += (sender, e) =>
            {
                var view = (View)sender;
                Vibrator myVib = (Vibrator)view.Context.GetSystemService(Context.VibratorService);
                myVib.Vibrate(100);

                // A new popup is built on each long press, so its item and dismiss handlers belong
                // to that press only.
                PopupMenu menu = new PopupMenu(view.Context, view);
                menu.Inflate(Resource.Menu.picture_menu);


                menu.MenuItemClick += (s1, arg1) =>
                {
                    Console.WriteLine("{0} selected", arg1.Item.TitleFormatted);
                    // The download starts before the switch for every menu item; each case then
                    // subscribes its own completion handler to the same client.
                    WebClient Client = new WebClient();
                    // The URL comes from the holder at selection time, so it matches the row
                    // currently bound.
                    Uri uri = new Uri(viewHolder.urlOriginal);
                    Client.DownloadDataAsync(uri);

                    switch (arg1.Item.ItemId)
                    {
                        case Resource.Id.action_save:

                            Client.DownloadDataCompleted += (s, e2) =>
                            {
                                // A failed download has no Result to read, so nothing is saved.
                                if (e2.Error != null) return;
                                byte[] bData = e2.Result;
                                // The folder is the external storage root plus the app's name;
                                // Mkdirs also creates any missing parent directories.
                                Java.IO.File folder = new Java.IO.File(
                                    Android.OS.Environment.ExternalStorageDirectory.AbsolutePath +
                                    "/" + view.Context.GetString(Resource.String.app_name) + "/");
                                if (!folder.Exists())
                                {
                                    folder.Mkdirs();
                                }

                                var time = System.DateTime.Now.Ticks;
                                // Names come from the current tick count, so ticks of 12345 give
                                // "12345_sa.png"; saves in separate ticks never collide.
                                var imageName = time.ToString() + "_sa" + ".png";

                                string fpath = folder.AbsolutePath;

                                // WriteAllBytes creates the file or overwrites an existing one
                                // with the downloaded bytes.
                                System.IO.File.WriteAllBytes(System.IO.Path.Combine(fpath, imageName), bData);
                                //Refresh the Gallery with new image On SD card.
                                Intent sdintent = new Intent(Intent.ActionMediaScannerScanFile);
                                Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(fpath + "/" + imageName));
                                sdintent.SetData(contentUri);
                                view.Context.SendBroadcast(sdintent);
                                // The toast confirms the save and is shown from inside the
                                // completion handler.
                                Android.Widget.Toast.MakeText(view.Context, "Image was saved to the Gallery!", Android.Widget.ToastLength.Long).Show();

                            };
                            break;

                        case Resource.Id.action_share:
                            Client.DownloadDataCompleted += (s, e2) =>
                                {
                                    if (e2.Error != null) return;
                                    byte[] bData = e2.Result;
                                    Java.IO.File folder = new Java.IO.File(
                                        Android.OS.Environment.ExternalStorageDirectory.AbsolutePath +
                                        "/" + view.Context.GetString(Resource.String.app_name) + "/");
                                    if (!folder.Exists())
                                    {
                                        folder.Mkdirs();
                                    }

                                    var time = System.DateTime.Now.Ticks;
                                    var imageName = time.ToString() + "_sa" + ".png";

                                    string fpath = folder.AbsolutePath;

                                    System.IO.File.WriteAllBytes(System.IO.Path.Combine(fpath, imageName), bData);
                                    //Refresh the Gallery with new image On SD card.
                                    Intent sdintent = new Intent(Intent.ActionMediaScannerScanFile);
                                    string path_image = "";
                                    // Both branches set path_image to the same path; only the
                                    // branch for an existing file sends the media-scan broadcast.
                                    if (!System.IO.File.Exists(fpath + "/" + imageName))
                                    {
                                        path_image = fpath + "/" + imageName;
                                    }
                                    else
                                    {
                                        Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(fpath + "/" + imageName));
                                        sdintent.SetData(contentUri);
                                        view.Context.SendBroadcast(sdintent);
                                        path_image = fpath + "/" + imageName;
                                    }
                                     

                                    var sendIntent = new Android.Content.Intent(Android.Content.Intent.ActionSend);
                                    sendIntent.SetType("image/jpeg");
                                    // The stream extra carries a file URI for the image just
                                    // written.
                                    sendIntent.PutExtra(Android.Content.Intent.ExtraStream, Android.Net.Uri.FromFile(new Java.IO.File(path_image)));
                                    // The chooser starts from the adapter's Activity rather than
                                    // from the pressed view's context.
                                    context.StartActivity(Android.Content.Intent.CreateChooser(
                                        sendIntent, "Share Image"));

                                };
                            break;

                        default:
                            break;
                    }
                };

                // Dismissing the menu only logs; it does not cancel a download that is already
                // running.
                menu.DismissEvent += (s2, arg2) =>
                {
                    Console.WriteLine("menu dismissed");
                };

                menu.Show();
            };


        }

        /// <summary>
        /// Starts ImageActivity from the sender's context with no extras attached to the intent.
        /// </summary>
        public void Schedule_Click(object sender, View.ContextClickEventArgs e) {

            var view = (View)sender;

            Intent intent = new Intent(view.Context, typeof(ImageActivity));
            view.Context.StartActivity(intent);

        }

        void view_Click(object sender, EventArgs e)
        {
            // The Tag holds the boxed position written in OnBindViewHolder, so unboxing it to int
            // always matches.
            int position = (int)((View)sender).Tag;           
            OnClick(position);
        }

        void OnClick(int position)
        {
            // With no subscribers, the null-conditional call skips raising the event.
            ItemClick?.Invoke(this, position);

        }

        #region - Inner ViewHolder Class -

        /// <summary>
        /// Caches the image and tag views found once per inflated card, plus urlOriginal, which is
        /// per-bind state read by the image handlers.
        /// </summary>
        public class ViewHolder : RecyclerView.ViewHolder
        {
            public FFImageLoading.Views.ImageViewAsync Image { get; set; }
            public TextView CreatedAt { get; set; }
            /// <summary>
            /// Overwritten on each bind with the "/original" URL of the row now shown.
            /// </summary>
            public string urlOriginal { get; set; }


            public ViewHolder(View rootView) : base(rootView)
            {
                Image = rootView.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.cardImage);
                CreatedAt = rootView.FindViewById<TextView>(Resource.Id.cardTag);
            }
        }


        #endregion
    }
}
