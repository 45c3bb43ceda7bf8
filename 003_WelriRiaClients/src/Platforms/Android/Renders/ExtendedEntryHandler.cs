using Android.Graphics.Drawables;
using AndroidX.AppCompat.Content.Res;
using AndroidX.AppCompat.Widget;
using Android.Text;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using WelriRia.Clients.Core.Controls;

namespace WelriRia.Clients.Platforms.Android.Renders;

//https://learn.microsoft.com/en-us/dotnet/maui/developer-tools/customentry
public class ExtendedEntryHandler : EntryHandler
{
    public ExtendedEntryHandler() : base(PropertyMapper)
    {
    }

    public ExtendedEntryHandler(IPropertyMapper mapper) : base(mapper)
    {
    }


    private static IPropertyMapper<ExtendedEntry, ExtendedEntryHandler> PropertyMapper =
        new PropertyMapper<ExtendedEntry, ExtendedEntryHandler>(EntryHandler.Mapper)
        {
            [nameof(ExtendedEntry.CursorColor)] = MapCursorColor

        };

    protected override AppCompatEditText CreatePlatformView()
    {
        var nativeEntry = base.CreatePlatformView();
        // The OR keeps the existing input type bits and only adds the no-suggestions flag.
        nativeEntry.InputType = nativeEntry.InputType | global::Android.Text.InputTypes.TextFlagNoSuggestions;

        // Optionnel : nettoyer les paddings internes s’ils causent un décalage visuel
        nativeEntry.SetPadding(0, 0, 0, 0);

        // When VirtualView is not an ExtendedEntry the colour passed is null and the update
        // returns early.
        UpdateCursorColor(nativeEntry, (this.VirtualView as ExtendedEntry)?.CursorColor);

        return nativeEntry;
    }

    protected override void ConnectHandler(AppCompatEditText platformView)
    {
        base.ConnectHandler(platformView);

        if (this.VirtualView is ExtendedEntry customEntry)
        {
            // The background is a GradientDrawable filled with the background colour (none set:
            // no fill), so its stroke can take the line colour; a plain colour background has none.
            var background = new GradientDrawable();
            if (customEntry.BackgroundColor != null)
                background.SetColor(customEntry.BackgroundColor.ToAndroid());
            platformView.Background = background;
            UpdateLineColor(platformView, customEntry.LineColor);
            //Désactiver le focus
            platformView.Focusable = false;
            
            platformView.InputType |= global::Android.Text.InputTypes.TextFlagNoSuggestions;
        }
    }

    private static void UpdateLineColor(AppCompatEditText platformView, Microsoft.Maui.Graphics.Color color)
    {
        if (color != null && platformView.Background is GradientDrawable background)
        {
            // The stroke width is 1 pixel; only a GradientDrawable background has a stroke to
            // recolour, and no line colour leaves it without one.
            background.SetStroke(1, color.ToAndroid());
        }
    }

    protected override void DisconnectHandler(AppCompatEditText platformView)
    {
        base.DisconnectHandler(platformView);
    }

    public static void MapCursorColor(ExtendedEntryHandler handler, ExtendedEntry entry)
    {
        UpdateCursorColor(handler.PlatformView, entry.CursorColor);
    }

    private static void UpdateCursorColor(global::Android.Widget.EditText editText, Microsoft.Maui.Graphics.Color color)
    {
        // A null colour leaves the platform default cursor untouched.
        if (editText == null || color == null)
            return;

        var androidColor = color.ToAndroid();

        // From API 29 the cursor drawable is public; it can be null, and then the tint is skipped.
        if (OperatingSystem.IsAndroidVersionAtLeast(29))
        {
            editText.TextCursorDrawable?.SetTint(androidColor);
        }
        else
        {
            try
            {
                // Below API 29 there is no public setter for the cursor drawable, so the private
                // resource id is read through reflection. TextView declares it, and mEditor.
                var field = Java.Lang.Class.FromType(typeof(global::Android.Widget.TextView))
                                   .GetDeclaredField("mCursorDrawableRes");
                field.Accessible = true;
                var drawableResId = field.GetInt(editText);

                // A zero id means no cursor drawable resource is set, so nothing is tinted or
                // replaced.
                if (drawableResId != 0)
                {
                    var cursorDrawable = AppCompatResources.GetDrawable(editText.Context, drawableResId);
                    cursorDrawable?.SetTint(androidColor);

                    var editorField = Java.Lang.Class.FromType(typeof(global::Android.Widget.TextView))
                                               .GetDeclaredField("mEditor");
                    editorField.Accessible = true;

                    // Récupérer l'instance d'mEditor (type Editor)
                    var editor = editorField.Get(editText);

                    if (editor != null)
                    {
                        // Définir le champ mCursorDrawable dans l'objet Editor
                        var cursorDrawableField = editor.Class.GetDeclaredField("mCursorDrawable");
                        cursorDrawableField.Accessible = true;
                        // The tinted drawable is stored on the Editor instance so the field draws
                        // it instead of the untinted resource.
                        cursorDrawableField.Set(editor, cursorDrawable);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
