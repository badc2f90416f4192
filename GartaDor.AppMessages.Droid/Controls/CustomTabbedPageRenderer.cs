/*
 * Android renderer for CustomTabbedPage that replaces each action bar tab with an inflated custom
 * view holding a title and icon. OnDraw runs SetTabIcons on every draw, which colors the current
 * tab's text blue and the others gray and swaps each page's Icon between blue and gray files
 * through ChangeTabIcon. ChangeTabIcon raises the mudou flag when it changes an icon, and
 * SetTabIcons then replaces that tab's custom view and clears the flag. The stacked tab bar
 * background is set once, on the first window visibility change.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Droid.Controls;
using GartaDor.AppMessages.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomTabbedPage), typeof(CustomTabbedPageRenderer))]
namespace GartaDor.AppMessages.Droid.Controls
{
    public class CustomTabbedPageRenderer : TabbedRenderer
    {
        /// <summary>
        /// Guards the one-time action bar background setup in OnWindowVisibilityChanged.
        /// </summary>
        bool isFirstDesign = true;
        public int children = 0;
        /// <summary>
        /// Set by ChangeTabIcon when a page's icon was changed; read and cleared per tab in
        /// SetTabIcons.
        /// </summary>
        public bool mudou = false;
        Android.Content.Res.ColorStateList selected = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Rgb(0, 71, 131));
        Android.Content.Res.ColorStateList unselected = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Rgb(177, 179, 180));


        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            SetTabIcons();
        }
        /// <summary>
        /// Counts tabs given a view since the last window visibility change; it is reset to zero
        /// there.
        /// </summary>
        int tabIconsCount;
        protected override void OnWindowVisibilityChanged(ViewStates visibility)
        {
            base.OnWindowVisibilityChanged(visibility);
            if (isFirstDesign)
            {

                ActionBar actionBar = (Context as Activity).ActionBar;
                ColorDrawable d = new ColorDrawable(Android.Graphics.Color.ParseColor("#f9f9f9"));
                actionBar.SetStackedBackgroundDrawable(d);
                isFirstDesign = false;
            }
            tabIconsCount = 0;
        }

        private void SetTabIcons()
        {
            var pages = Element;
            // Runs with the Activity's ActionBar, so nothing happens unless the context is an
            // Activity whose action bar already has tabs.
            children = pages.Children.Count;
            Activity activity = Context as Activity;
            if (activity != null && activity.ActionBar != null && activity.ActionBar.TabCount > 0)
            {
                for (int index = 0; index < pages.Children.Count; index++)
                {
                    ActionBar.Tab tab = activity.ActionBar.GetTabAt(index);
                    Xamarin.Forms.Page tabItem = pages.Children[index];
                    if (tab != null && tabItem != null && tabItem.Icon != null)
                    {
                        Android.Views.View tabView = activity.LayoutInflater.Inflate(Resource.Layout.customTab, null);
                        TextView tabTextView = (TextView)tabView.FindViewById(Resource.Id.textTab);
                        tabTextView.SetText(tabItem.Title, null);
                        if (pages.CurrentPage == tabItem)
                        {
                            tabTextView.SetTextColor(selected);
                            // Icons are chosen by page type: a ClinicListPage gets the home icon
                            // and any other page the info icon, blue when current and gray
                            // otherwise.
                            ChangeTabIcon(tabItem, "homeazulmenu", "infoazulmenu");
                            tabTextView.SetTextSize(Android.Util.ComplexUnitType.Dip, 11);
                        }
                        else
                        {
                            tabTextView.SetTextColor(unselected);
                            ChangeTabIcon(tabItem, "homecinzamenu", "infocinzamenu");
                            tabTextView.SetTextSize(Android.Util.ComplexUnitType.Dip, 11);
                        }
                        ImageView tabImageView = (ImageView)tabView.FindViewById(Resource.Id.iconeTab);
                        // The page's icon file name is looked up as a drawable in this package, so
                        // the name set by ChangeTabIcon must match a drawable resource.
                        int tabMenuImageResId = this.Context.Resources.GetIdentifier(tabItem.Icon.File, "drawable", this.Context.PackageName);
                        tabImageView.SetImageResource(tabMenuImageResId);
                        tabIconsCount += 1;
                        // A tab keeps its first custom view until an icon changes. Example: the
                        // current ClinicListPage has "homecinzamenu", ChangeTabIcon sets
                        // "homeazulmenu" and mudou, so the view is replaced here and the flag is
                        // cleared before the next tab.
                        if (tab.CustomView == null || mudou)
                        {
                            tab.SetCustomView(null);
                            tab.SetCustomView(tabView);
                        }
                        mudou = false;
                    }
                }
            }
        }

        private void ChangeTabIcon(Page page, string clinicIcon, string infoIcon)
        {
            // Exact type match, so a subclass of ClinicListPage gets the info icon.
            if (page.GetType() == typeof(ClinicListPage))
            {
                // Comparing first means mudou is only raised on a real change, which keeps
                // SetTabIcons from rebuilding views on every draw.
                if ((string)page.Icon != clinicIcon)
                {
                    page.Icon = clinicIcon;
                    mudou = true;
                }
            }
            else
            {
                if ((string)page.Icon != infoIcon)
                {
                    page.Icon = infoIcon;
                    mudou = true;
                }
            }
        }
    }
}
