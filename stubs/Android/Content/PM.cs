// Stand-in for Android.Content.PM (PackageManager, PackageInfo, ApplicationInfo and the manifest enums) (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        ReverseLandscape = 8,
        ReversePortrait = 9,
        FullSensor = 10,
        UserLandscape = 11,
        UserPortrait = 12,
        FullUser = 13,
        Locked = 14,
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1,
        Mnc = 2,
        Locale = 4,
        Touchscreen = 8,
        Keyboard = 16,
        KeyboardHidden = 32,
        Navigation = 64,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
        LayoutDirection = 8192,
        FontScale = 1073741824,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        Receivers = 2,
        Services = 4,
        Providers = 8,
        Instrumentation = 16,
        Signatures = 64,
        MetaData = 128,
        Permissions = 4096,
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string DataDir { get; set; }
        public string SourceDir { get; set; }
        public string Name { get; set; }
        public string ClassName { get; set; }
        public int TargetSdkVersion { get; set; }
        public int Flags { get; set; }
        public int Icon { get; set; }
        public int Uid { get; set; } = 10001;
        public string NonLocalizedLabel { get; set; }
        public Java.Lang.ICharSequence LoadLabel(PackageManager pm) => new Java.Lang.String(NonLocalizedLabel ?? PackageName);
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
        /// <summary>
        /// Only widens VersionCode, while Android also puts versionCodeMajor in the upper 32 bits.
        /// </summary>
        public long LongVersionCode => VersionCode;
        public long FirstInstallTime { get; set; }
        public long LastUpdateTime { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
        public IList<string> RequestedPermissions { get; set; }
    }

    /// <summary>Answers from the app's AndroidManifest.xml: package, versions, and the permissions it asks for (granted when asked).</summary>
    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string message) : base(message) { }
        }

        /// <summary>
        /// The flags are ignored and RequestedPermissions is always filled, where Android fills it
        /// only when Permissions is asked; only the app's own package is found, unlike a device,
        /// which knows every installed package.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var state = AppState.Current;
            if (state == null || packageName != state.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo
            {
                PackageName = state.PackageName,
                VersionCode = state.VersionCode,
                VersionName = state.VersionName,
                ApplicationInfo = state.ApplicationInfo,
                RequestedPermissions = new List<string>(state.Permissions),
                FirstInstallTime = state.InstallTime,
                LastUpdateTime = state.InstallTime,
            };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) => GetPackageInfo(packageName, flags).ApplicationInfo;

        public Permission CheckPermission(string permName, string pkgName)
        {
            var state = AppState.Current;
            // Granted whenever the manifest asks for the permission, while Android also needs a
            // runtime grant for dangerous permissions.
            return state != null && pkgName == state.PackageName && state.Permissions.Contains(permName) ? Permission.Granted : Permission.Denied;
        }

        /// <summary>
        /// Only the two camera features are reported, unlike a device, which reports its own
        /// hardware.
        /// </summary>
        public bool HasSystemFeature(string name) => name == FeatureCamera || name == FeatureCameraAny;

        public Intent GetLaunchIntentForPackage(string packageName)
        {
            var state = AppState.Current;
            var launcher = Android.App.ActivityHost.FindLauncherActivity();
            return launcher == null || packageName != state?.PackageName ? null : new Intent(state.Application, launcher).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
        }

        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureCameraAny = "android.hardware.camera.any";
    }
}
