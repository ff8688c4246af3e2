// Stand-in of Xamarin.Forms: the views and layouts that CydaVio's pages hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class ScrollView : View
    {
        public View Content { get; set; }

        internal override IEnumerable<Element> Hijos => new Element[] { Content }.Where(c => c != null);
    }

    public class Layout : View
    {
        public IList<View> Children { get; } = new List<View>();

        internal override IEnumerable<Element> Hijos => Children;
    }

    public class StackLayout : Layout
    {
    }

    public class Grid : Layout
    {
    }

    public class AbsoluteLayout : Layout
    {
    }

    public class Label : View
    {
        public string Text { get; set; }
    }

    public class Entry : View
    {
        public string Text { get; set; }
    }

    public class BoxView : View
    {
    }

    public class Button : View
    {
        public string Text { get; set; }

        public event EventHandler Clicked;

        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ImageButton : View
    {
        public ImageSource Source { get; set; }

        public event EventHandler Clicked;

        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    public class ImageSource
    {
        internal string File;

        /// <summary>
        /// Every string becomes a file source here, while Xamarin.Forms turns an absolute URI into
        /// a URI source.
        /// </summary>
        public static implicit operator ImageSource(string file)
        {
            return new ImageSource { File = file };
        }

        public override string ToString()
        {
            return File;
        }
    }

    public class CheckBox : View
    {
        bool isChecked;

        public event EventHandler CheckedChanged;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    // This passes EventArgs.Empty, while Xamarin.Forms passes
                    // CheckedChangedEventArgs carrying the new value.
                    CheckedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }

    public class Picker : View
    {
        int selectedIndex = -1;

        public event EventHandler SelectedIndexChanged;

        public string Title { get; set; }

        public IList<string> Items { get; } = new List<string>();

        public IList ItemsSource { get; set; }

        public BindingBase ItemDisplayBinding { get; set; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public object SelectedItem
        {
            get { return selectedIndex < 0 || selectedIndex >= Lista.Count ? null : Lista[selectedIndex]; }
            set { SelectedIndex = Lista.IndexOf(value); }
        }

        internal IList Lista => ItemsSource ?? (IList)Items;
    }

    public class ListView : View
    {
        public IEnumerable ItemsSource { get; set; }

        /// <summary>
        /// Setting this raises no ItemSelected event, unlike Xamarin.Forms.
        /// </summary>
        public object SelectedItem { get; set; }
    }

    public class WebView : View
    {
        public WebViewSource Source { get; set; }
    }

    public class WebViewSource
    {
        internal string Url;

        public static implicit operator WebViewSource(string url)
        {
            return new WebViewSource { Url = url };
        }

        public override string ToString()
        {
            return Url;
        }
    }
}
