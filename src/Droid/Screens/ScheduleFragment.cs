/*
 * Shows the schedule in a vertical RecyclerView, using the same Activities layout as the activity
 * feed and a ScheduleAdapter built from this fragment. Once the adapter is set, UpdateFromService
 * asks FeedsManager for schedule updates. Pull-to-refresh sends the same request through
 * HandleRefresh. In both cases the adapter reloads and the view is notified only when the call
 * reports a change. Long-pressing the list opens a context menu filled from a string array, and
 * any choice shows a fixed toast.
 */
using System;
using System.Collections.Generic;

using Android.Net;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Runtime;
using Android.Support.V4;
using Android.Support.V7;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;

using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

using MelvoRo.SAL;
using MelvoRo.BL.Managers;
using MelvoRo.Droid.Adapters;
using MelvoRo.Droid.Screens;

using Java.IO;
using Environment = Android.OS.Environment;

namespace MelvoRo.Droid.Screens
{
	public class ScheduleFragment : Fragment
	{
		RecyclerView recyclerView;
		RecyclerView.LayoutManager layoutManager;
		ScheduleAdapter adapter;
		SwipeRefreshLayout refresher;
		protected List<ScheduleFeed> schedules;


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Use this to return your custom view for this Fragment

			var view = inflater.Inflate(Resource.Layout.Activities, container, false);
			recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
			layoutManager = new LinearLayoutManager(view.Context);
			recyclerView.SetLayoutManager(layoutManager);
			// The adapter receives this fragment and is set on the list before any service result
			// arrives.
			adapter = new ScheduleAdapter(this);
			recyclerView.SetAdapter(adapter);
			// Its continuation uses adapter, so it starts once the adapter is assigned.
			UpdateFromService();
			// Registration is what makes Android call OnCreateContextMenu for long presses on the
			// list.
			RegisterForContextMenu(recyclerView);

			refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
			refresher.SetColorSchemeResources(Resource.Color.swipeRefreshColor1, Resource.Color.swipeRefreshColor2, Resource.Color.swipeRefreshColor3, Resource.Color.swipeRefreshColor4);
			refresher.Refresh += HandleRefresh;
			return view;
		}


		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			
			// Only the RecyclerView gets a "Schedule Post" header and items. The vibration below
			// runs for any registered view.
			if (v.Id == Resource.Id.recyclerView)
			{
				// When menuInfo is null the cast yields null and the header shows no number.
				var info = (AdapterView.AdapterContextMenuInfo)menuInfo;
				string ReturnString = "";
				if (info != null)
				{
					ReturnString = info.Position.ToString();
				}

				menu.SetHeaderTitle("Schedule Post " + ReturnString);
				menu.SetHeaderIcon(Resource.Drawable.icon);

				string[] menuItems = Resources.GetStringArray(Resource.Array.menu);
				for (int i = 0; i < menuItems.Length; i++)
				{
					// Item ids and order follow the array index, so OnContextItemSelected could
					// tell items apart by id.
					menu.Add(0, i, i, menuItems[i]);
				}
			}
			Vibrator vibrator = (Vibrator)v.Context.GetSystemService(Context.VibratorService);
			vibrator.Vibrate(100);

		}

		public override bool OnContextItemSelected(IMenuItem item)
		{

			Toast.MakeText(Context, "Selected for item ", ToastLength.Short).Show();
			return true;

		}

		private void SaveImage(Bitmap finalBitmap)
		{

			string extStorageDirectory = Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).ToString();

			// The folder is the public Pictures directory plus the app name, created if absent.
			string dirPath = extStorageDirectory + "/" + Activity.Resources.GetString(Resource.String.app_name);

			if (!System.IO.Directory.Exists(dirPath))
			{
				System.IO.Directory.CreateDirectory(dirPath);
			}

			Random generator = new Random();
			int n = 10000;
			// Next(10000) returns 0 to 9999, giving names "post-0.jpg" to "post-9999.jpg", which
			// can repeat.
			n = generator.Next(n);
			string fileName = "post-" + n + ".jpg";
			string filePath = System.IO.Path.Combine(dirPath, fileName);
		}


		/// <summary>
		/// After the request finishes, the spinner is turned off whether or not anything changed.
		/// </summary>
		async void HandleRefresh(object sender, EventArgs e)
		{
			var updated = await FeedsManager.UpdateScheduleFromService();
			if (updated)
			{
				adapter.update();
				adapter.NotifyDataSetChanged();
			}
			refresher.Refreshing = false;
		}

		/// <summary>
		/// This does not touch the refresher, which is still unassigned when this is first called
		/// from OnCreateView.
		/// </summary>
		private async void UpdateFromService()
		{
			var updated = await FeedsManager.UpdateScheduleFromService();
			if (updated)
			{
				adapter.update();
				adapter.NotifyDataSetChanged();
			}
		}

	}
}
