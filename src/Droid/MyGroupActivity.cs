using Android.App;
using Android.OS;
using Android.Support.V7.App;
using MelvoRo.Droid.Screens;

namespace MelvoRo.Droid
{
    /// <summary>
    /// A classroom's homework, titled with the class's name. Extras: MyGroupId, the classroom's
    /// ServerId, and MyGroupName.
    /// </summary>
    [Activity(Label = "")]
    public class MyGroupActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MyGroup);
            Title = Intent.Extras.GetString("MyGroupName");
            SupportFragmentManager.BeginTransaction().Add(Resource.Id.content_frame, new HomeworkFragment()).Commit();
        }
    }
}
