/*
 * Replaces the renderer of every Forms Label on Android so its text is parsed as HTML and shown
 * with the resulting styling. Text is converted on attach and again whenever the Text property
 * changes.
 */
using Android.Text;
using Android.Widget;
using System;
using BrideRen.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Label),typeof(HtmlFormattedLabelRenderer))]
namespace BrideRen.Droid.Renderers
{
    public class HtmlFormattedLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            try
            {
                base.OnElementChanged(e);
                // FromHtml turns tags into styled spans, so characters such as < and & in plain
                // text are read as markup.
                Control?.SetText(Android.Text.Html.FromHtml(Element.Text), TextView.BufferType.Spannable);
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                base.OnElementPropertyChanged(sender, e);
                // Other property changes are handled only by the base renderer.
                if (e.PropertyName == Label.TextProperty.PropertyName)
                {
                    Control?.SetText(Android.Text.Html.FromHtml(Element.Text), TextView.BufferType.Spannable);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }

}
