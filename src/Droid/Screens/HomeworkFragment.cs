/*
 * Shows a classroom's homework list and keeps it current. Each time its view is created, and on
 * every pull-to-refresh, it asks FeedsManager to sync that classroom. The adapter reloads only
 * when the sync reports new data.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Widget;
using MelvoRo.BL.Managers;
using MelvoRo.Droid.Adapters;

namespace MelvoRo.Droid.Screens
{
	/// <summary>
	/// The homework of the classroom that its activity shows (extra MyGroupId), synced with the
	/// server when it opens and on pull-to-refresh.
	/// </summary>
	public class HomeworkFragment : Android.Support.V4.App.Fragment
	{
		private SwipeRefreshLayout refresher;
		HomeworkListAdapter homeworkAdapter;
		int classId;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.Homework, container, false);
			// GetInt gives 0 when the extra is absent.
			classId = Activity.Intent.Extras.GetInt("MyGroupId");
			homeworkAdapter = new HomeworkListAdapter(this, classId);
			view.FindViewById<ListView>(Resource.Id.HomeworkListView).Adapter = homeworkAdapter;
			refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
			refresher.Refresh += HandleRefresh;
			UpdateFromService();
			return view;
		}

		private async void UpdateFromService()
		{
			var updated = await FeedsManager.UpdateHomeworkFromService(classId);
			if (updated)
			{
				// The adapter is reloaded for the same classId before NotifyDataSetChanged, so the
				// list redraws from the new rows.
				homeworkAdapter.update(classId);
				homeworkAdapter.NotifyDataSetChanged();
			}
			// Cleared whether or not anything changed, so a pull's spinner always stops.
			refresher.Refreshing = false;
		}

		private void HandleRefresh(object sender, EventArgs e)
		{
			UpdateFromService();
		}
	}
}
