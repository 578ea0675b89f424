/*
 * Backs a RecyclerView of school activity posts, each showing an image, a comment and Tag text.
 * Data comes from SchoolActivityManager at construction and on update. OnCreateViewHolder wires a
 * row click that raises ItemClick with the position stored in the row's Tag. OnBindViewHolder
 * loads the image through FFImageLoading and records its original-size URL on the holder. On a
 * holder's first bind it also attaches a tap that opens ImageActivity and a long press that offers
 * to save or share that original image.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using MelvoRo.BL;
using MelvoRo.BL.Managers;
using MelvoRo.Droid.Screens;
using Android.App;
using Android.Support.V7.Widget;

using Android.Net;
using Android.OS;
using Android.Graphics;
using Android.Support.V4;
using Android.Support.V4.Widget;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Environment = Android.OS.Environment;

namespace MelvoRo.Droid.Adapters
{
    public class SchoolActivitiesAdapter : RecyclerView.Adapter
    {
        protected Activity context;
        protected List<SchoolActivity> schoolActivities;
        public PhotoAlbum mPhotoAlbum;
		public event EventHandler<int> ItemClick;

		private bool assignEvent = true;



		public SchoolActivitiesAdapter(Android.App.Fragment activitiesFragment)
        {
            context = activitiesFragment.Activity;
            // The result is cast to List, so any other collection type from the manager throws
            // InvalidCastException here.
            schoolActivities = (List<SchoolActivity>)SchoolActivityManager.GetSchoolActivities();
        }
        public void update()
        {
            schoolActivities = (List<SchoolActivity>)SchoolActivityManager.GetSchoolActivities();
        }
        public override int ItemCount
        {
            get
            {
                // A null list counts as zero items, so the RecyclerView draws nothing instead of
                // failing.
                if (schoolActivities != null)
                    return schoolActivities.Count;

                return 0;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.RecylerViewRow, parent, false);

            // Subscribed once per created view, not per bind, so each row has a single click
            // handler. The position it reports comes from the Tag refreshed at every bind.
            itemView.Click += view_Click;
            return new ViewHolder(itemView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as ViewHolder;
            var item = schoolActivities[position];
			// The image is tried up to three times, 200 ms apart, and downsampled to 400 by 268.
			// Bundled placeholder images show while it loads and after it fails.
			FFImageLoading.ImageService.Instance
					.LoadUrl(item.PicUrl)
					.Retry(3, 200)
					.DownSample(400, 268)
					.LoadingPlaceholder("Images/placeholder.jpg", FFImageLoading.Work.ImageSource.CompiledResource)
					.ErrorPlaceholder("Images/missing.jpg", FFImageLoading.Work.ImageSource.CompiledResource)
					.Into(vh.Image);
			vh.Title.Text = schoolActivities[position].Comment;
            vh.CreatedAt.Text = schoolActivities[position].Tag;
            // Recycled views move between positions, so the Tag must be rewritten on every bind
            // for view_Click to report the right item.
            vh.ItemView.Tag = position;





			vh.Image.LongClickable = true;
			// Each "/medium" in the URL becomes "/original". For example, ".../medium/a.jpg"
			// becomes ".../original/a.jpg"; a URL without "/medium" is kept as is.
			vh.urlOriginal = item.PicUrl.Replace("/medium", "/original");
			// Holders are recycled, so the click handler is added only once. It reads
			// vh.urlOriginal at click time and so opens the picture currently bound.
			// The long press below is added once per holder in the same way.
			bool firstBind = !vh.Image.HasOnClickListeners;
			if (!vh.Image.HasOnClickListeners) {	
				vh.Image.Click += (sender, e) => {
					View v = (View)sender;
					var intent = new Intent(v.Context, typeof(ImageActivity));
					intent.PutExtra("avatorUrl", vh.urlOriginal );
					v.Context.StartActivity(intent);
				};
			}

			if (firstBind)
			vh.Image.LongClick += (sender, e) => {
				View v = (View)sender;
				Vibrator vibrator = (Vibrator)v.Context.GetSystemService(Context.VibratorService);
				vibrator.Vibrate(100);
				PopupMenu menu = new PopupMenu(v.Context, v);
				menu.Inflate(Resource.Menu.photoMenu);
				menu.MenuItemClick += (s1, arg1) =>
				{
					System.Console.WriteLine("{0} selected", arg1.Item.TitleFormatted);
					// Each menu choice gets its own WebClient, which fetches the original-size
					// image. What is done with the bytes depends on the item chosen below.
					WebClient webClient = new WebClient();
					var url = new System.Uri(vh.urlOriginal);
					webClient.DownloadDataAsync(url);

					// Only Save and Share attach a completion handler. For any other item the
					// downloaded data is not used.
					switch (arg1.Item.ItemId)
					{
					case Resource.Id.Save:
						webClient.DownloadDataCompleted += (s, e2) => {
								// A failed download has no Result to read, so nothing is saved.
								if (e2.Error != null) return;
								byte[] bytes = e2.Result;
								 Java.IO.File file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath
										+ "/Madrasti/");
								if (!file.Exists())
								{
									file.Mkdirs();
								}
								// The name is the current tick count plus "_sa.png", so two saves
								// get different files unless they fall in the same tick.
								long time = DateTime.Now.Ticks;

								string dirPath = file.AbsolutePath;
								string fileName = time + "_sa.png";
								System.IO.File.WriteAllBytes(System.IO.Path.Combine(dirPath, fileName), bytes);
								// The media scanner broadcast makes the written file show up in
								// gallery apps.
								Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
								Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(dirPath + "/" + fileName));
								mediaScanIntent.SetData(contentUri);
								v.Context.SendBroadcast(mediaScanIntent);
								Toast.MakeText(v.Context, "Image was saved to the Gallery!", ToastLength.Long).Show();
								};

						break;
					case Resource.Id.Share:
						webClient.DownloadDataCompleted += (s, e2) => {
								if (e2.Error != null) return;
								byte[] bytes = e2.Result;
								 Java.IO.File file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath
										 + "/Madrasti/");
								 if (!file.Exists())
								 {
									 file.Mkdirs();
								 }
								 long time = DateTime.Now.Ticks;

								 string dirPath = file.AbsolutePath;
								 string fileName = time + "_sa.png";
								 System.IO.File.WriteAllBytes(System.IO.Path.Combine(dirPath, fileName), bytes);


								 Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
								 string pathLocal = "";
								 // Both branches set pathLocal to the same path. Only the else
								 // branch, taken when the file exists, asks the media scanner to
								 // index it.
								 if (!System.IO.File.Exists(dirPath + "/" + fileName))
								 {
									 pathLocal = dirPath + "/" + fileName;
								 }
								 else
								 {
									 Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(dirPath + "/" + fileName));
									 mediaScanIntent.SetData(contentUri);
									 v.Context.SendBroadcast(mediaScanIntent);
									 pathLocal = dirPath + "/" + fileName;
								 }
								 Intent i = new Intent();
								 i.SetAction(Intent.ActionSend);
								 i.SetType("image/jpeg");
								 // The chooser receives a file Uri for the stored copy, labelled
								 // image/jpeg, and is started from the adapter's Activity.
								 i.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(new Java.IO.File(pathLocal)));
								 context.StartActivity(Intent.CreateChooser(i, "Share Image"));
								 

							 };

						break;

					}
				};

				menu.DismissEvent+= (s2, arg2) =>
				{
					System.Console.WriteLine("menu dismissed");
				};

				menu.Show();

			};
		}

		void view_Click(object sender, EventArgs e)
		{
			// Reads the position the latest bind put in the row's Tag. With no ItemClick
			// subscribers, OnClick does nothing.
			int position = (int)((View)sender).Tag;
			OnClick(position);
		}
		void  OnClick(int position)
		{
			if (ItemClick != null)
				ItemClick(this, position);
		}
		/// <summary>
		/// Holds the image, title and date views, found once when the row is created, plus the
		/// original-size URL of the item currently bound.
		/// </summary>
		public class ViewHolder : RecyclerView.ViewHolder
        {
            public FFImageLoading.Views.ImageViewAsync Image { get; set; }
            public TextView Title { get; set; }
            public TextView CreatedAt { get; set; }
			public String urlOriginal { get; set; }
			public ViewHolder(View rootView) : base(rootView)
            {
				Image = rootView.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.Image);
                Title = rootView.FindViewById<TextView>(Resource.Id.Title);
                CreatedAt = rootView.FindViewById<TextView>(Resource.Id.textViewCreatedAt);
            }
        }

    }
}
