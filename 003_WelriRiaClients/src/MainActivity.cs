/*
 * Android launcher activity that, once base creation finishes, switches its window to immersive
 * full-screen with content drawn into the display cutout. It also offers helpers to recolor, hide
 * or show the status bar. The helpers act on Platform.CurrentActivity's window rather than on this
 * instance. They branch on API level: from 30 they use the WindowInsetsController, and below that
 * the legacy SystemUiVisibility flags, several of which they assign outright.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Core.View;
using Microsoft.Maui.ApplicationModel;
using System.Runtime.Versioning;
using static Android.Provider.Telephony;

namespace WelriRia.Clients;

/// <summary>
/// The listed configuration changes (rotation, size, density, UI mode) are handed to the running
/// activity instead of recreating it, so OnCreate and SetFullscreen do not re-run on rotation;
/// SingleTop reuses the instance when it is already on top.
/// </summary>
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.FullUser)]
public class MainActivity : MauiAppCompatActivity
{
    protected override void OnCreate(Bundle? bundle)
    {
        base.OnCreate(bundle);

        SetFullscreen();
    }

    void SetFullscreen()
    {
        // 设置全屏
        Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
        // The cast is needed because the property is typed StatusBarVisibility while the flags are
        // SystemUiFlags; ImmersiveSticky lets a swipe reveal the bars briefly before they hide
        // again.
        Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.ImmersiveSticky |
               SystemUiFlags.LayoutFullscreen | SystemUiFlags.LayoutHideNavigation |
               SystemUiFlags.LayoutStable | SystemUiFlags.Fullscreen | SystemUiFlags.HideNavigation);

        // 全屏时允许内容进入状态栏显示区域
        Window.SetFlags(WindowManagerFlags.LayoutNoLimits,
            WindowManagerFlags.LayoutNoLimits);

        //被遮挡后正常显示
        if ((int)Build.VERSION.SdkInt >= 28)
        {
            // ShortEdges lets content extend into a notch on the short screen edges; the property
            // exists only from API 28, hence the check.
            Window.Attributes.LayoutInDisplayCutoutMode = LayoutInDisplayCutoutMode.ShortEdges;
        }
    }

    //设置半透明的状态栏
    public void SetTransparentStatusBar()
    {
        if (OperatingSystem.IsAndroidVersionAtLeast(30))
        {
            var window = Platform.CurrentActivity?.Window;
            window?.SetStatusBarColor(Android.Graphics.Color.Transparent);
            var controller = window?.InsetsController;
            controller?.Show(WindowInsets.Type.StatusBars());
            // The first argument is the value and the second the mask, so only the
            // light-status-bar bit is set.
            controller?.SetSystemBarsAppearance(
                (int)WindowInsetsControllerAppearance.LightStatusBars,
                (int)WindowInsetsControllerAppearance.LightStatusBars);
        }
        else if (OperatingSystem.IsAndroidVersionAtLeast(21))
        {
            var window = Platform.CurrentActivity?.Window;
            if (window != null)
            {
                window.SetStatusBarColor(Android.Graphics.Color.Transparent);
                // This replaces every existing flag, so the hide-navigation and immersive flags
                // set by SetFullscreen are dropped here.
                window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LayoutStable |
                                                                          SystemUiFlags.LayoutFullscreen |
                                                                          SystemUiFlags.LightStatusBar);
            }
        }
    }

    //隐藏状态栏
    public void HideStatusBar()
    {
        if (OperatingSystem.IsAndroidVersionAtLeast(30))
        {
            var window = Platform.CurrentActivity?.Window;
            window?.InsetsController?.Hide(WindowInsets.Type.StatusBars());
        }
        else if (OperatingSystem.IsAndroidVersionAtLeast(21))
        {
            var window = Platform.CurrentActivity?.Window;
            // Overwrites the whole flag set instead of adding to it; Fullscreen hides the bar and
            // LayoutFullscreen keeps content laid out beneath it.
            window!.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.Fullscreen |
                                                                       SystemUiFlags.LayoutFullscreen);
        }
    }

    //显示状态栏
    public void ShowStatusBar()
    {
        if (OperatingSystem.IsAndroidVersionAtLeast(30))
        {
            var window = Platform.CurrentActivity?.Window;
            window?.InsetsController?.Show(WindowInsets.Type.StatusBars());
        }
        else if (OperatingSystem.IsAndroidVersionAtLeast(21))
        {
            var window = Platform.CurrentActivity?.Window;
            // Omitting Fullscreen brings the bar back, while LayoutStable and LayoutFullscreen
            // keep content laid out under it.
            window!.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LayoutStable |
                                                                       SystemUiFlags.LayoutFullscreen);
        }
    }

    //改变字体颜色
    public void SetStatusBarTextColor(bool isLight)
    {
        if (OperatingSystem.IsAndroidVersionAtLeast(30))
        {
            var window = Platform.CurrentActivity?.Window;
            var controller = window?.InsetsController;
            // The mask limits the change to the light-status-bar bit: isLight false passes 0,
            // which clears it, and true passes the flag, which sets it.
            controller?.SetSystemBarsAppearance(
                isLight ? (int)WindowInsetsControllerAppearance.LightStatusBars : 0,
                (int)WindowInsetsControllerAppearance.LightStatusBars);
        }
        else if (OperatingSystem.IsAndroidVersionAtLeast(23))
        {
            var window = Platform.CurrentActivity?.Window;
            var decorView = window?.DecorView;

            if (decorView != null)
            {
                // Read-modify-write keeps every other visibility flag intact; below API 23 the
                // method does nothing.
                var systemUiVisibility = decorView.SystemUiVisibility;

                if (isLight)
                    systemUiVisibility |= (StatusBarVisibility)SystemUiFlags.LightStatusBar;
                else
                    systemUiVisibility &= ~(StatusBarVisibility)SystemUiFlags.LightStatusBar;

                decorView.SystemUiVisibility = systemUiVisibility;
            }
        }
    }

    private void MakeStatusBarTranslucent(bool makeTranslucent)
    {
        // True hides the status bar and false shows it.
        if (makeTranslucent)
            HideStatusBar();
        else
            ShowStatusBar();
    }
}
