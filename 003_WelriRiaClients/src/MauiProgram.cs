using Acr.UserDialogs;
using CommunityToolkit.Maui;
using WelriRia.Clients.Core;
using WelriRia.Clients.Core.Controls;
using WelriRia.Clients.Core.DependencyServices;
using WelriRia.Clients.Core.Services;
using WelriRia.Clients.Core.Services.Interfaces;
using FFImageLoading.Maui;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls.Hosting;

#if ANDROID
using WelriRia.Clients.Platforms.Android.Renders;
#endif

namespace WelriRia.Clients
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .UseSkiaSharp(true)
                .UseFFImageLoading()
                .ConfigureFonts(fonts =>
                {
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                });

#if ANDROID
            builder.ConfigureMauiHandlers(handlers =>
            {
                handlers.AddHandler(typeof(FlyoutPage), typeof(CustomFlyoutPageHandler));
                handlers.AddHandler(typeof(ExtendedEntry), typeof(Platforms.Android.Renders.ExtendedEntryHandler));
            });
#endif

            builder.ConfigureEffects(effects =>
            {
                effects.Add<InternalPopupEffect, PopupEffect>();
            });

            return builder.Build();
        }
    }
}
