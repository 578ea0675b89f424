/*
 * Activity with an empty label whose only work on creation is to show the aboutPridetro layout;
 * MainActivity opens it from the drawer.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using MelvoRo.BL;

namespace MelvoRo.Droid
{
    [Activity(Label = "")]
	public class AboutPridetro : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

		
			SetContentView(Resource.Layout.aboutPridetro);

		}
		
	}
}
