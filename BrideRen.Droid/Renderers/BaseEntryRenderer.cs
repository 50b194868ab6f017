/*
 * Draws BaseEntry fields on Android without the stock background and maps the element's ReturnType
 * to the soft keyboard's action key and its label. On each element change the renderer sets the
 * key. On the first attach it also hooks the editor action: pressing the key unfocuses the entry,
 * except with Next, and then raises the entry's Completed.
 */
using AppDomain.Controls;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BrideRen.Droid.Renderers;
using Android.Views.InputMethods;
using AppDomain;
using ReturnType = AppDomain.Controls.ReturnType;

[assembly: ExportRenderer(typeof(BaseEntry), typeof(BaseEntryRenderer))]
namespace BrideRen.Droid.Renderers
{
    public class BaseEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // OldElement is null only on the first attach, so the background is cleared once and
            // only the text and cursor show.
            if (e.OldElement == null)
            {
                Control.Background = null; //Remove XF stock background
            }

            BaseEntry base_entry = Element as BaseEntry;

            if (Control != null && base_entry != null)
            {
                // Runs on every element change, so a reused renderer picks up the new element's
                // return type.
                SetReturnType(base_entry);

                // The native control is kept when the element changes, so the handler is added once,
                // on first attach, and acts on the element the renderer holds when the key is pressed.
                if (e.OldElement == null)
                    Control.EditorAction += (sender, args) =>
                    {
                        var entry = Element as BaseEntry;
                        // For every type except Next the entry loses focus before Completed is
                        // raised, so listeners see it already unfocused; with Next it stays
                        // focused. A null entry skips both calls.
                        if (entry == null || entry.ReturnType != ReturnType.Next)
                            entry?.Unfocus();
                        entry?.InvokeCompleted();
                    };
            }
        }

        /// <summary>
        /// Any ReturnType value without its own case falls to the default branch and gets Done.
        /// </summary>
        void SetReturnType(BaseEntry entry)
        {
            switch (entry.ReturnType)
            {
                case ReturnType.Go:
                    {
                        // ImeOptions chooses the action the key sends; SetImeActionLabel sets the
                        // text shown on the key for that action.
                        Control.ImeOptions = ImeAction.Go;
                        Control.SetImeActionLabel("Go", ImeAction.Go);
                        break;
                    }
                case ReturnType.Next:
                    {
                        Control.ImeOptions = ImeAction.Next;
                        Control.SetImeActionLabel("Next", ImeAction.Next);
                        break;
                    }
                case ReturnType.Send:
                    {
                        Control.ImeOptions = ImeAction.Send;
                        Control.SetImeActionLabel("Send", ImeAction.Send);
                        break;
                    }
                case ReturnType.Search:
                    {
                        Control.ImeOptions = ImeAction.Search;
                        Control.SetImeActionLabel("Search", ImeAction.Search);
                        break;
                    }
                default:
                    {
                        Control.ImeOptions = ImeAction.Done;
                        Control.SetImeActionLabel("Done", ImeAction.Done);
                        break;
                    }
            }
        }
    }
}
