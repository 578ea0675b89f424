/*
 * Shows school notifications in a ListView inside a pull-to-refresh layout. OnCreateView connects
 * a SchoolNotificationListAdapter holding stored notifications and then starts UpdateFromService.
 * Each pull runs the same method. When FeedsManager reports new notifications, the adapter reloads
 * and the list is notified. Once the request completes, the spinner is cleared whether or not
 * anything changed.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Widget;
using Android.Support.V4;
using Android.Runtime;

using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

using MelvoRo.SAL;
using MelvoRo.BL;
using MelvoRo.BL.Managers;
using MelvoRo.Droid.Adapters;



using MelvoRo.Droid.Screens;

namespace MelvoRo.Droid.Screens
{
	public class NotificationFragment : Fragment
	{
		private SwipeRefreshLayout refresher;

		public const int NOTIFICATION_ID = 1;

		protected SchoolNotificationListAdapter SchoolNotificationList;
		protected IList<SchoolNotification> SchoolNotifications;

		SchoolNotificationListAdapter schoolNotificationsAdapter;


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Use this to return your custom view for this Fragment
			var view = inflater.Inflate(Resource.Layout.Notifications, container, false);
			ListView notificationsListView = view.FindViewById<ListView>(Resource.Id.NotificationListView);
			// The adapter reads this fragment's Activity, which is set by the time OnCreateView
			// runs.
			schoolNotificationsAdapter = new SchoolNotificationListAdapter(this);
			notificationsListView.Adapter = schoolNotificationsAdapter;
			refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
			refresher.SetColorSchemeResources(Resource.Color.swipeRefreshColor1, Resource.Color.swipeRefreshColor2, Resource.Color.swipeRefreshColor3, Resource.Color.swipeRefreshColor4);
			refresher.Refresh += HandleRefresh;
			// Its continuation touches both schoolNotificationsAdapter and refresher, so it starts
			// once both are assigned.
			UpdateFromService();
			return view;
		}


		private async void UpdateFromService()
		{
			// The continuation resumes after the await and updates the adapter and refresher,
			// which were both assigned before this method was called.
			var updated = await FeedsManager.UpdateNotificationsFromService();
			if (updated)
			{
				schoolNotificationsAdapter.update();
				schoolNotificationsAdapter.NotifyDataSetChanged();
			}
			refresher.Refreshing = false;
		}


		/// <summary>
		/// Starts the update without waiting for it. The spinner stays visible until
		/// UpdateFromService turns it off.
		/// </summary>
		private void HandleRefresh(object sender, EventArgs e)
		{
			UpdateFromService();
		}
	}
}
