using Android.App;
using Android.OS;

namespace MelvoRo.Droid
{
    /// <summary>
    /// Static screen about the school, with no logic beyond its layout.
    /// </summary>
    [Activity(Label = "")]
	public class AboutSchoolActivity : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.aboutSchool);
		}
	}
}
