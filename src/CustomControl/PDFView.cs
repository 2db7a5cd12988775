using System;
using Xamarin.Forms;

namespace DorraLio.CustomControl
{
    /// <summary>
    /// Shows a PDF document: Source is its address on the web (iOS opens it directly),
    /// Uri the path of the copy downloaded into the app's data folder (Android reads that copy).
    /// The view shows the address of the document and of the copy it reads.
    /// </summary>
    public class PDFView : ContentView
    {
        /// <summary>
        /// Either property redraws both labels, so Source and Uri may be set in either order and
        /// the view ends the same.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(PDFView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((PDFView)bindable).ShowDocument());

        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(PDFView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((PDFView)bindable).ShowDocument());

        readonly Label sourceLabel;
        readonly Label uriLabel;

        public PDFView()
        {
            // Both labels start hidden and appear only once their property holds a non-empty
            // string.
            sourceLabel = new Label { IsVisible = false, Margin = new Thickness(16, 16, 16, 0), FontSize = 14, TextColor = Color.Black };
            uriLabel = new Label { IsVisible = false, Margin = new Thickness(16, 8, 16, 0), FontSize = 12, TextColor = Color.Gray };
            Content = new StackLayout { Spacing = 0, Children = { sourceLabel, uriLabel } };
        }

        /// <summary>The address of the PDF on the web.</summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>The path of the local copy of the PDF.</summary>
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        void ShowDocument()
        {
            sourceLabel.Text = Source;
            sourceLabel.IsVisible = !string.IsNullOrEmpty(Source);
            uriLabel.Text = Uri;
            // The copy's path is left out when it equals Source, so one address is never shown
            // twice.
            uriLabel.IsVisible = !string.IsNullOrEmpty(Uri) && Uri != Source;
        }
    }
}
