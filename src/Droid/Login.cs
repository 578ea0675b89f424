/*
 * Activity with an empty label that, when created, only sets the login layout as its content; it
 * wires no handlers and reads no intent data.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Support.V4.Widget;
using Android.Graphics.Drawables;
using Android.Support.V7.App;
using Android.Support.V7.Widget;

using Android.Support.Design.Widget;
using MelvoRo.Droid.Screens;
using MelvoRo.BL;
using MelvoRo.BL.Managers;

namespace MelvoRo.Droid
{
    [Activity( Label = "")]
	public class Login : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.login);

		}
		
	}
}
