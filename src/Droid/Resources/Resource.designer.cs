#pragma warning disable 1591
// Resource ids of the app, as Xamarin.Android writes them into Resource.designer.cs.
[assembly: global::Android.Runtime.ResourceDesignerAttribute("MelvoRo.Droid.Resource", IsApplication=true)]

namespace MelvoRo.Droid
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		public partial class Array
		{
			public const int menu = 0x7F0B0000;
		}

		public partial class Color
		{
			public const int swipeRefreshColor1 = 0x7F060000;
			public const int swipeRefreshColor2 = 0x7F060001;
			public const int swipeRefreshColor3 = 0x7F060002;
			public const int swipeRefreshColor4 = 0x7F060003;
		}

		public partial class Drawable
		{
			public const int icon = 0x7F020000;
		}

		public partial class Id
		{
			public const int action_gotoDate = 0x7F070000;
			public const int action_save = 0x7F070001;
			public const int action_search = 0x7F070002;
			public const int action_share = 0x7F070003;
			public const int cardImage = 0x7F070004;
			public const int cardTag = 0x7F0700C0;
			public const int ChosenChk = 0x7F070006;
			public const int content = 0x7F070007;
			public const int content_frame = 0x7F070008;
			public const int date = 0x7F070009;
			public const int drawer_layout = 0x7F07000A;
			public const int fullImage = 0x7F07000B;
			public const int GroupsListView = 0x7F07000C;
			public const int homeworkDate = 0x7F07000D;
			public const int homeworkDuty = 0x7F07000E;
			public const int HomeworkListView = 0x7F07000F;
			public const int homeworkProgram = 0x7F070010;
			public const int Image = 0x7F070011;
			public const int nav_about = 0x7F070012;
			public const int nav_aboutPridetro = 0x7F070013;
			public const int nav_groups = 0x7F070014;
			public const int nav_home = 0x7F070015;
			public const int nav_notifications = 0x7F070016;
			public const int nav_schedule = 0x7F070017;
			public const int nav_view = 0x7F070018;
			public const int NotificationListView = 0x7F070019;
			public const int recyclerView = 0x7F07001A;
			public const int refresher = 0x7F07001B;
			public const int Save = 0x7F07001C;
			public const int Share = 0x7F07001D;
			public const int textViewCreatedAt = 0x7F07001E;
			public const int title = 0x7F07001F;
			public const int Title = 0x7F070020;
			public const int toolbar = 0x7F070021;
		}

		public partial class Layout
		{
			public const int aboutPridetro = 0x7F030000;
			public const int aboutSchool = 0x7F030001;
			public const int Activities = 0x7F030002;
			public const int activity_main = 0x7F030003;
			public const int ClassRoomRow = 0x7F030004;
			public const int Groups = 0x7F030005;
			public const int Homework = 0x7F030006;
			public const int HomeworkRow = 0x7F030007;
			public const int Image = 0x7F030008;
			public const int login = 0x7F030009;
			public const int MyGroup = 0x7F03000A;
			public const int Notifications = 0x7F03000B;
			public const int RecylerViewRow = 0x7F03000C;
			public const int Schedule_Card = 0x7F03000D;
			public const int SchoolNotificationRow = 0x7F03000E;
		}

		public partial class Menu
		{
			public const int nav_menu = 0x7F0C0000;
			public const int photoMenu = 0x7F0C0001;
			public const int picture_menu = 0x7F0C0002;
			public const int toolbar_menu = 0x7F0C0003;
		}

		public partial class String
		{
			public const int ApplicationName = 0x7F080000;
			public const int app_name = 0x7F080001;
			public const int classrooms = 0x7F080002;
			public const int noClassrooms = 0x7F080003;
			public const int navigation_drawer_open = 0x7F080004;
			public const int navigation_drawer_close = 0x7F080005;
			public const int ChoseClassFaild = 0x7F080006;
			public const int aboutSchool = 0x7F080007;
			public const int aboutPridetro = 0x7F080008;
			public const int login = 0x7F080009;
			public const int newNotices = 0x7F08000A;
			public const int newActivities = 0x7F08000B;
			public const int newHomework = 0x7F08000C;
		}
	}
}
#pragma warning restore 1591
