/*
 * Briefly turns the Android screen on by taking a timed, screen-bright wake lock that also wakes
 * the device, and silently ignores any failure.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace VitalFlow.Platforms.Android
{
    public static class AndroidWakeHelper
    {
        public static void WakeUpScreen()
        {
            try
            {
                var powerManager = (PowerManager)global::Android.App.Application.Context.GetSystemService(Context.PowerService)!;
                var wakeLock = powerManager.NewWakeLock(WakeLockFlags.ScreenBright | WakeLockFlags.AcquireCausesWakeup, "VitalFlow:WakeLock");
                // The timeout lets the lock release itself, so no Release call follows.
                wakeLock.Acquire(5000); // 5 saniye ekranı uyandır
            }
            catch (System.Exception) { }
        }
    }
}
