namespace WelriRia.NetHelper
{
    /// <summary>
    /// Values are explicit so stored or transmitted numbers stay stable; reserved members are never
    /// returned by GetPlatform, which yields only Android, iOS, Windows, Tizen or Unknown.
    /// </summary>
    public enum Enum_DevicePlatform
    {

        //
        // Summary:
        //     Device is running Android.
        Android = 0,
        //
        // Summary:
        //     Device is running iOS.
        iOS = 1,
        //
        // Summary:
        //     reserved
        WindowsPhone = 2,
        //
        // Summary:
        //     Device is running on Windows UWP.
        Windows = 3,
        //
        // Summary:
        //     reserved
        WindowsTablet = 4,
        //
        // Summary:
        //     reserved
        SurfaceHub = 5,
        //
        // Summary:
        //     reserved
        Xbox = 6,
        //
        // Summary:
        //     reserved
        IoT = 7,
        //
        // Summary:
        //     Device backing platform cannot be determined, returned if running on an unknown
        //     host .NET runtime.
        Unknown = 8,
        //
        // Summary:
        //     reserved
        tvOS = 9,
        //
        // Summary:
        //     reserved
        watchOS = 10,
        //
        // Summary:
        //     reserved
        macOS = 11,

        //
        // Summary:
        //     Device is running Tizen.
        Tizen = 12
    }
}
