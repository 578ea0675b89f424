/*
 * Launcher activity that hosts a navigation drawer and a content frame for fragments. OnCreate
 * builds the drawer's classroom submenu from the classrooms marked Chosen, starts the background
 * server service, and picks the first fragment from the "fromNotification" intent extra. Drawer
 * items swap fragments onto the back stack or start other activities, and the classroom picker
 * runs for result 1100 so OnActivityResult can recreate the activity and rebuild the submenu.
 * OnResume, OnPause and OnStop keep AppStatus.IsActive in step with whether the activity is
 * showing.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Support.V4.Widget;
using Android.Graphics.Drawables;
using Android.Support.V7.App;
using Android.Support.V7.Widget;

using Android.Support.Design.Widget;
using System.Collections.Generic;
using MelvoRo.Droid.Screens;
using MelvoRo.BL;
using MelvoRo.BL.Managers;

namespace MelvoRo.Droid
{
    /// <summary>
    /// Portrait-only launcher; listing Orientation and ScreenSize in ConfigurationChanges makes
    /// those changes reach the running activity instead of recreating it, so OnCreate does not
    /// rerun for them.
    /// </summary>
    [Activity(Label = "Sample School", MainLauncher = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : AppCompatActivity
    {
        /// <summary>
        /// Kept as a field because the drawer handler closes it after each selection and
        /// OnBackPressed checks whether it is open.
        /// </summary>
        DrawerLayout drawerLayout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_main);
            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            var toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetTitle(Resource.String.ApplicationName);

            //Populating classrooms into the sideMenu
            NavigationView navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            var menu = navigationView.Menu;
            ISubMenu myDynamicSubMenu;
            // More than six items is taken to mean the classroom submenu already sits at position
            // 1, so it is reused and emptied; otherwise a new submenu with item id 1234 and order
            // 1 is added, also starting empty.
            if (menu.Size() > 6)
            {
                myDynamicSubMenu = (ISubMenu)menu.GetItem(1);
                myDynamicSubMenu.Clear();
            }
            else
            {
                myDynamicSubMenu = menu.AddSubMenu(0, 1234, 1, GetString(Resource.String.classrooms));
                myDynamicSubMenu.Clear();
            }
            IList<ClassRoom> classrooms = ClassRoomManager.GetClassRooms();
            //BackgroundService and BroadcastReceiver to get the new notifications and send push notification
            this.StartService(new Intent(this, typeof(GalnotroServerService)));

            // Null entries and rooms not marked Chosen are skipped; each chosen room becomes an
            // item whose id is its ServerId, which the drawer handler's default case passes on as
            // the group id, titled with a fixed prefix, GradeName and Section.
            foreach (var Room in classrooms)
            {
                if (Room != null)
                    if (Room.Chosen == true)
                        myDynamicSubMenu.Add(0, Room.ServerId, 0, " واجبات الصف " + Room.GradeName + " " + Room.Section);
            }

            // With no chosen rooms the submenu holds a single placeholder with id 9, which the
            // drawer handler's default case ignores.
            if (myDynamicSubMenu.Size() == 0)
            {
                myDynamicSubMenu.Clear();
                myDynamicSubMenu.Add(0, 9, 0, GetString(Resource.String.noClassrooms));
            }

            navigationView.NavigationItemSelected += NavigationView_NavigationItemSelected;
            // The toggle ties the toolbar's drawer button to drawerLayout; SyncState makes the
            // icon match the drawer's current open state.
            var toggle = new ActionBarDrawerToggle(this, drawerLayout, toolbar, Resource.String.navigation_drawer_open, Resource.String.navigation_drawer_close);
            drawerLayout.SetDrawerListener(toggle);
            toggle.SyncState();



            // One transaction sets the first fragment in content_frame and is committed after the
            // switch; it is not put on the back stack, so it is the base that OnBackPressed falls
            // back to.
            FragmentTransaction transaction = FragmentManager.BeginTransaction();

            if (Intent.Extras != null)
            {
                // If extras exist but lack this key, GetString gives null, no case matches, and
                // the default adds HomeFragment as when no extras are sent.
                string callingActivity = Intent.Extras.GetString("fromNotification");
                switch (callingActivity)
                {
                    case "fromNote":
                        transaction.Replace(Resource.Id.content_frame, new NotificationFragment());
                        break;

                    // HomeFragment stays underneath while MyGroupActivity opens for the classroom
                    // named in the extras; a missing "serverId" makes GetInt return 0.
                    case "fromHomework":
                        transaction.Replace(Resource.Id.content_frame, new HomeFragment());
                        int serverClassId = Intent.Extras.GetInt("serverId");
                        string className = Intent.Extras.GetString("className");
                        Intent myGroupIntent = new Intent(this, typeof(MyGroupActivity));
                        myGroupIntent.PutExtra("MyGroupId", serverClassId);//to get activities belong to the class by serverClassId
                        myGroupIntent.PutExtra("MyGroupName", className);
                        StartActivity(myGroupIntent);
                        break;
                    case "fromActivity":
                        transaction.Replace(Resource.Id.content_frame, new HomeFragment());

                        break;
                    default:
                        transaction.Add(Resource.Id.content_frame, new HomeFragment());

                        break;
                }
            }
            else
            {
                transaction.Add(Resource.Id.content_frame, new HomeFragment());

            }

            transaction.Commit();

        }
        /// <summary>
        /// IsActive is true only between OnResume and the next OnPause or OnStop; the title is also
        /// reset each time the activity returns.
        /// </summary>
        protected override void OnResume()
        {
            SupportActionBar.SetTitle(Resource.String.ApplicationName);
            AppStatus.IsActive = true;
            base.OnResume();
        }

        /// <summary>
        /// The classroom picker (request 1100) may have changed the chosen classrooms, which the
        /// drawer's submenu shows from OnCreate: rebuild the activity.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // resultCode is not checked, so the rebuild happens however the picker closes,
            // including when cancelled.
            if (requestCode == 1100)
                Recreate();
        }

        protected override void OnPause()
        {
            AppStatus.IsActive = false;
            base.OnPause();
        }
        protected override void OnStop()
        {
            AppStatus.IsActive = false;
            base.OnStop();
        }
        /// <summary>
        /// Fixed resource ids go to their own cases, while classroom items, whose ids are server
        /// ids set in OnCreate, fall to the default case; the drawer closes after any selection.
        /// </summary>
        private void NavigationView_NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {

            switch (e.MenuItem.ItemId)
            {
                case Resource.Id.nav_groups:
                    //This item will navigate user to Class Rooms Activity

                    Intent groupsIntent = new Intent(this, typeof(GroupsActivity));
                    groupsIntent.PutExtra("MyData", "Data from Activity1");
                    StartActivityForResult(groupsIntent, 1100);
                    
                    break;
                case Resource.Id.nav_home:

                    //This item will replace the fragment with HomeFragment 
                    FragmentTransaction transaction = FragmentManager.BeginTransaction();
                    // Home, notifications and schedule each push their replacement onto the back
                    // stack, so Back pops to the previous fragment instead of leaving.
                    transaction.AddToBackStack(null);
                    transaction.Replace(Resource.Id.content_frame, new HomeFragment());
                    transaction.Commit();
                    break;

                case Resource.Id.nav_notifications:

                    //This item will replace the fragment with NotificationFragment 

                    FragmentTransaction notificationsTransaction = FragmentManager.BeginTransaction();
                    notificationsTransaction.AddToBackStack(null);
                    notificationsTransaction.Replace(Resource.Id.content_frame, new NotificationFragment());
                    notificationsTransaction.Commit();
                    break;

                case Resource.Id.nav_schedule:

                    //This item will replace the fragment with ScheduleFragment 
                    FragmentTransaction scheduleTransaction = FragmentManager.BeginTransaction();
                    scheduleTransaction.AddToBackStack(null);
                    scheduleTransaction.Replace(Resource.Id.content_frame, new ScheduleFragment());
                    scheduleTransaction.Commit();
                    break;
                case Resource.Id.nav_about:

                    Intent aboutSchoolIntent = new Intent(this, typeof(AboutSchoolActivity));
                    // The value sent as "MyGroupId" here is the nav_about item's own resource id,
                    // not a classroom server id.
                    aboutSchoolIntent.PutExtra("MyGroupId", e.MenuItem.ItemId);//to get activities belong to the class by group(classroom serverId)
                    StartActivity(aboutSchoolIntent);
                    break;
                case Resource.Id.nav_aboutPridetro:

                    Intent aboutPridetroIntent = new Intent(this, typeof(AboutPridetro));
                    StartActivity(aboutPridetroIntent);
                    break;
                default:
                    if (e.MenuItem.ItemId != 9)//coz the value of noClassroomsId is 9, we don't need to open it.
                    {
                        Intent myGroupIntent = new Intent(this, typeof(MyGroupActivity));
                        myGroupIntent.PutExtra("MyGroupId", e.MenuItem.ItemId);//to get activities belong to the class by group(classroom serverId)
                        myGroupIntent.PutExtra("MyGroupName", e.MenuItem.TitleFormatted.ToString());//to show the name of the class we opend
                        StartActivity(myGroupIntent);
                    }

                    break;
            }
            drawerLayout.CloseDrawers();
        }
        /// <summary>
        /// Inflates the shared toolbar menu, then hides its search and go-to-date items so neither
        /// shows on this screen.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_menu, menu);
            if (menu != null)
            {
                menu.FindItem(Resource.Id.action_search).SetVisible(false);
                menu.FindItem(Resource.Id.action_gotoDate).SetVisible(false);
            }
            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// Home and go-to-date return true, counting as handled with no action here; other items go
        /// to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {

                case global::Android.Resource.Id.Home:
                    return true;
                case Resource.Id.action_gotoDate:
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// With fragments on the back stack, Back pops one without checking the drawer; with an
        /// empty stack, an open drawer closes first, otherwise FinishAffinity finishes this
        /// activity and those below it in its task.
        /// </summary>
        public override void OnBackPressed()
        {
            if (FragmentManager.BackStackEntryCount == 0)
            {
                if (drawerLayout.IsDrawerOpen((int)GravityFlags.Start))
                {
                    drawerLayout.CloseDrawers();
                    return;
                }
                else
                {
                    FinishAffinity();
                }
            }
            else
                FragmentManager.PopBackStack();
        }

    }
}
