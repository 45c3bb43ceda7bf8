using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using AndroidX.DrawerLayout.Widget;
using Microsoft.Maui.Platform;

namespace WelriRia.Clients.Platforms.Android.Renders;

/// <summary>
/// Enables a hardware layer on the drawer and narrows it to a fixed width.
/// </summary>
public class CustomFlyoutPageHandler : Microsoft.Maui.Handlers.FlyoutViewHandler
{
    protected override void ConnectHandler(global::Android.Views.View platformView)
    {
        base.ConnectHandler(platformView);

        // Only a DrawerLayout is changed; any other platform view keeps its default layout.
        if (platformView is DrawerLayout flyoutLayout)
        {
            // Force Android to use Hardware Acceleration
            // This has to be done to force the backdrop filter to work on Android
            flyoutLayout.SetLayerType(LayerType.Hardware, null!);

            // Custom FlyoutPage width (150), set on the drawer pane: the platform view is the whole
            // drawer container, detail included, and keeps its size. The pane is the container's
            // last child, after the detail; with no pane there is nothing to narrow.
            var flyoutPane = flyoutLayout.ChildCount > 1 ? flyoutLayout.GetChildAt(flyoutLayout.ChildCount - 1) : null;
            if (flyoutPane == null)
                return;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                if (flyoutPane.LayoutParameters is DrawerLayout.LayoutParams layoutParams)
                {
                    // 150 device-independent units converted to pixels, e.g. 300 px at density
                    // 2.0.
                    layoutParams.Width = (int)Context.ToPixels(150);
                    // Reassigning the parameters makes the view request a new layout with the
                    // changed width.
                    flyoutPane.LayoutParameters = layoutParams;
                }
                else
                {
                    // Parameters of any other type are replaced, and the drawer is anchored to the
                    // end edge.
                    flyoutPane.LayoutParameters = new DrawerLayout.LayoutParams((int)Context.ToPixels(150), ViewGroup.LayoutParams.WrapContent, (int)GravityFlags.End );
                }
            }
            else
                flyoutPane.LayoutParameters = new DrawerLayout.LayoutParams((int)Context.ToPixels(150), ViewGroup.LayoutParams.WrapContent, (int)GravityFlags.Start);
        }
    }

    protected override void DisconnectHandler(global::Android.Views.View platformView)
    {
        base.DisconnectHandler(platformView);
    }
}
