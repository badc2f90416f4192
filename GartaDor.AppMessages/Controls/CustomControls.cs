using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace GartaDor.AppMessages.Controls
{
    /// <summary>
    /// Tabbed page whose Android renderer draws the tabs with their icons.
    /// </summary>
    public class CustomTabbedPage : TabbedPage
    {
    }

    public class CustomPin
    {
        public Pin Pin { get; set; }
        public string Id { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// Map with pins that open their Url, and a route that DrawDirection draws once the renderer
    /// has set it.
    /// </summary>
    public class CustomMap : Map
    {
        public List<CustomPin> CustomPins { get; set; }
        public ObservableCollection<Position> RouteCoordinates { get; set; } = new ObservableCollection<Position>();
        public Action DrawDirection { get; set; }
    }

    public class CustomWebView : WebView
    {
    }

    /// <summary>
    /// List that runs NewPageCommand when its last row appears, to load the next page.
    /// </summary>
    public class CustomListView : ListView
    {
        public static readonly BindableProperty NewPageCommandProperty =
            BindableProperty.Create(nameof(NewPageCommand), typeof(ICommand), typeof(CustomListView));

        public ICommand NewPageCommand
        {
            get { return (ICommand)GetValue(NewPageCommandProperty); }
            set { SetValue(NewPageCommandProperty, value); }
        }

        public CustomListView()
        {
            ItemAppearing += (sender, e) =>
            {
                var items = ItemsSource as IList;
                if (items != null && items.Count > 0 && e.Item == items[items.Count - 1])
                    NewPageCommand?.Execute(null);
            };
        }
    }

    public class CustomButton : Button
    {
    }

    public class CustomEntry : Entry
    {
    }

    public class DownloadButton : Button
    {
    }

    public class DownloadLabel : Label
    {
    }

    public class ClinicCategoryId : View
    {
    }
}
