/*
 * Feeds school notifications to a ListView. The list is loaded from SchoolNotificationManager when
 * the adapter is built from a fragment and reloaded by update. GetView shows each notification's
 * Title, Content and Tag in a SchoolNotificationRow layout, reusing convertView when given.
 * Positions double as item ids.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using MelvoRo.BL;
using MelvoRo.BL.Managers;
using MelvoRo.Droid.Screens;
using Android.App;

namespace MelvoRo.Droid.Adapters
{
    public class SchoolNotificationListAdapter : BaseAdapter<SchoolNotification>
    {
        protected Activity context;
        protected IList<SchoolNotification> SchoolNotifications = new List<SchoolNotification>();


        public SchoolNotificationListAdapter(Android.App.Fragment notificationsFragment)
        {
            // The fragment's Activity provides the LayoutInflater used by GetView. The adapter
            // must be created while the fragment is attached so that this is not null.
            context = notificationsFragment.Activity;
            SchoolNotifications = SchoolNotificationManager.GetSchoolNotifications();
        }
        public void update()
        {
            // The caller must call NotifyDataSetChanged afterwards.
            SchoolNotifications = SchoolNotificationManager.GetSchoolNotifications();
        }
        public override SchoolNotification this[int position]
        {
            get { return SchoolNotifications[position]; }
        }
        /// <summary>
        /// The id is only the index, so after a reload the same id may refer to a different
        /// notification.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int Count
        {
            get { return SchoolNotifications.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var notification = SchoolNotifications[position];
            View view;
            // A new row is inflated only when none is offered for reuse. Every bind overwrites all
            // three text fields, so recycled rows never keep old text.
            if (convertView == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.SchoolNotificationRow, null);
            }
            else
            {
                view = convertView;
            }

            view.FindViewById<TextView>(Resource.Id.title).Text = notification.Title;
            view.FindViewById<TextView>(Resource.Id.content).Text = notification.Content;
            view.FindViewById<TextView>(Resource.Id.date).Text = notification.Tag;
            return view;
        }

    }
}
