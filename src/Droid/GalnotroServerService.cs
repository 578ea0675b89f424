/*
 * Runs a repeating check on a Handler: OnCreate posts the first Check, and each Check posts the
 * next one only after all of its awaits have finished, so one chain of checks runs with no
 * overlap. Each feed is fetched only while the app is not active. Each true result from
 * FeedsManager posts a notification whose id keeps the feeds and the classrooms apart.
 */
using Android.App;
using Android.Content;
using Android.OS;
using MelvoRo.BL.Managers;
using MelvoRo.Droid.Screens;

namespace MelvoRo.Droid
{
    /// <summary>
    /// Checks the school's server every CheckInterval while the app is not in front (the screens
    /// sync while it is): notices, activities and the homework of each chosen classroom. What a
    /// check adds is announced by a notification that opens MainActivity on it.
    /// </summary>
    [Service]
    public class GalnotroServerService : Service
    {
        /// <summary>
        /// Milliseconds, as PostDelayed takes them: ten seconds from the end of one check to the
        /// start of the next.
        /// </summary>
        const int CheckInterval = 10000;
        const int ACTIVITIES_ID = 2;
        /// <summary>
        /// Base of the per-classroom homework ids: classroom ServerId 7 gets notification 1007, so
        /// each classroom keeps its own notification and pending intent.
        /// </summary>
        const int HOMEWORK_ID = 1000;

        Handler handler;

        public override void OnCreate()
        {
            base.OnCreate();
            handler = new Handler();
            handler.PostDelayed(Check, CheckInterval);
        }

        private async void Check()
        {
            // IsActive is tested before each await, so the server is not asked while the app is in
            // front; it is read again each time because it can change during an earlier await.
            if (!AppStatus.IsActive && await FeedsManager.UpdateNotificationsFromService())
                Notify(NotificationFragment.NOTIFICATION_ID, Resource.String.newNotices, Open("fromNote"));
            if (!AppStatus.IsActive && await FeedsManager.UpdateActivitiesFromService())
                Notify(ACTIVITIES_ID, Resource.String.newActivities, Open("fromActivity"));
            foreach (var room in ClassRoomManager.GetClassRooms())
            {
                // Only chosen classrooms are checked; the extras give MainActivity the classroom's
                // server id and a display name made of the grade name, a space and the section.
                if (room.Chosen && !AppStatus.IsActive && await FeedsManager.UpdateHomeworkFromService(room.ServerId))
                    Notify(HOMEWORK_ID + room.ServerId, Resource.String.newHomework, Open("fromHomework").PutExtra("serverId", room.ServerId).PutExtra("className", room.GradeName + " " + room.Section));
            }
            handler.PostDelayed(Check, CheckInterval);
        }

        private Intent Open(string fromNotification)
        {
            return new Intent(this, typeof(MainActivity)).PutExtra("fromNotification", fromNotification);
        }

        /// <summary>
        /// id is both the notification id, so a newer notice of the same kind replaces the old one,
        /// and the PendingIntent request code, which with UpdateCurrent keeps each id's intent
        /// apart and refreshes its extras.
        /// </summary>
        private void Notify(int id, int textId, Intent intent)
        {
            var notification = new Notification.Builder(this)
                .SetContentTitle(GetString(Resource.String.app_name))
                .SetContentText(GetString(textId))
                .SetSmallIcon(Resource.Drawable.icon)
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetActivity(this, id, intent, PendingIntentFlags.UpdateCurrent))
                .Build();
            ((NotificationManager)GetSystemService(NotificationService)).Notify(id, notification);
        }
    }
}
