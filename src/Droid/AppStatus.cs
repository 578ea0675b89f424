/*
 * Shared flag that MainActivity sets true in OnResume and false in OnPause and OnStop.
 */
using Android.Content;
using Android.Net;

namespace MelvoRo.Droid
{
    public static class AppStatus
    {
        public static bool IsActive;
    }
}
