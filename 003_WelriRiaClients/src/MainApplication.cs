/*
 * Android application entry point, which hands MAUI app construction to MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;

namespace WelriRia.Clients;

[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
