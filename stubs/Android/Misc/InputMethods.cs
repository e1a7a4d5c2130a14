// Stand-in for Android.Views.InputMethods (the soft keyboard) and Android.Manifest permission names (Mono.Android is not on this machine).
using System;
using Android.OS;
using Android.Views;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    [Flags]
    public enum ShowSoftInputFlags
    {
        None = 0,
        Implicit = 1,
        Forced = 2,
    }

    /// <summary>The soft keyboard: shown or hidden (IsKeyboardShown tells the host which).</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        public bool IsKeyboardShown { get; private set; }
        /// <summary>
        /// Always true here, and both ShowSoftInput overloads ignore the view and flags and always
        /// return true; on a device these depend on the view and on whether the request was taken.
        /// </summary>
        public bool IsActive => true;
        public bool IsAcceptingText => IsKeyboardShown;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var was = IsKeyboardShown;
            IsKeyboardShown = false;
            return was;
        }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsKeyboardShown = true;
            return true;
        }

        public bool ShowSoftInput(View view, ShowSoftInputFlags flags)
        {
            IsKeyboardShown = true;
            return true;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsKeyboardShown = !IsKeyboardShown;

        public void RestartInput(View view) { }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string AccessWifiState = "android.permission.ACCESS_WIFI_STATE";
            public const string Camera = "android.permission.CAMERA";
            public const string Internet = "android.permission.INTERNET";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WakeLock = "android.permission.WAKE_LOCK";
            public const string Vibrate = "android.permission.VIBRATE";
            public const string ReceiveBootCompleted = "android.permission.RECEIVE_BOOT_COMPLETED";
        }
    }
}
