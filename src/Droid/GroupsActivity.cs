using Android.App;
using Android.OS;
using Android.Widget;
using MelvoRo.BL.Managers;
using MelvoRo.Droid.Adapters;

namespace MelvoRo.Droid
{
    /// <summary>
    /// The classroom picker: the stored classrooms, synced with the server when it opens. A row's
    /// checkbox saves the classroom's Chosen flag.
    /// </summary>
    [Activity(Label = "Classrooms")]
    public class GroupsActivity : Activity
    {
        MyGroupListAdapter groupsAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Groups);
            groupsAdapter = new MyGroupListAdapter(this);
            FindViewById<ListView>(Resource.Id.GroupsListView).Adapter = groupsAdapter;
            UpdateFromService();
        }

        private async void UpdateFromService()
        {
            var updated = await FeedsManager.UpdateClassRoomsFromService();
            if (updated)
            {
                groupsAdapter.update();
                groupsAdapter.NotifyDataSetChanged();
            }
        }
    }
}
