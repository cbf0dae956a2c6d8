/*
 * Wires the toolbar's navigation button to custom logic when the navigation page sits inside a
 * master-detail page. When the renderer attaches to the window, it walks up the element tree to
 * the nearest MasterDetailPage and takes that page's renderer as the drawer layout. It then finds
 * the first Toolbar among its own children and installs a MenuClickListener there. On click, the
 * listener opens the drawer at the root of the stack, lets a FentetorContentPage veto the back
 * step, and otherwise pops the page.
 */
using Android.Content;
using Android.Widget;
using Java.Lang;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using AToolbar = AndroidX.AppCompat.Widget.Toolbar;
using View = Android.Views.View;

namespace Fentetor.Apps.Common.Droid.CustomRenderer
{
    using AndroidX.DrawerLayout.Widget;
    using Fentetor.Apps.Common.Views;
    using AndroidX.AppCompat.Widget;

    public class FentetorNavigationPageRenderer : NavigationPageRenderer
    {
        public FentetorNavigationPageRenderer(Context context) : base(context)
        {
        }

        class MenuClickListener : Java.Lang.Object, View.IOnClickListener
        {
            readonly NavigationPage _navigationPage;
            readonly DrawerLayout _layout;

            public MenuClickListener(NavigationPage navigationPage, DrawerLayout layout)
            {
                _navigationPage = navigationPage;
                _layout = layout;
            }

            public void OnClick(View v)
            {
                FentetorContentPage currentPage = _navigationPage.CurrentPage as FentetorContentPage;

                // A stack of one or zero means the root page is shown, so the drawer opens from
                // the left; execution then continues into the back handling below.
                if (_navigationPage.Navigation.NavigationStack.Count <= 1)
                {
                    _layout.OpenDrawer((int)Android.Views.GravityFlags.Left);
                }
                if (currentPage is FentetorContentPage)
                {
                    // True from the page means it handled the back request itself, so nothing is
                    // popped.
                    var result = currentPage.OnNavigationBackButtonPressed();
                    if (result == true)
                    {
                        return;
                    }
                    _navigationPage?.PopAsync();
                }
                else
                {
                    _navigationPage?.PopAsync();
                }
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            Element parent = Element.Parent;
            MasterDetailPage currentMasterDetailPage = null;

            // Stops at the first MasterDetailPage ancestor; when there is none, the method returns
            // and no listener is installed.
            while (parent != null)
            {
                if (parent is MasterDetailPage)
                {
                    currentMasterDetailPage = parent as MasterDetailPage;
                    break;
                }
                else
                {
                    parent = parent.Parent;
                }
            }

            if (currentMasterDetailPage == null)
            {
                return;
            }

            var masterRenderer = Platform.GetRenderer(currentMasterDetailPage) as MasterDetailPageRenderer;

            if (masterRenderer == null)
            {
                return;
            }
            var layout = masterRenderer as DrawerLayout;

            AToolbar toolbar = null;

            // Only the first Toolbar child is used, and SetNavigationOnClickListener replaces any
            // earlier navigation listener.
            for (int i = 0; i < this.ChildCount; i++)
            {
                toolbar = this.GetChildAt(i) as AToolbar;
                if (toolbar != null)
                {
                    break;
                }
            }
            if (toolbar != null)
                toolbar.SetNavigationOnClickListener(new MenuClickListener(Element, layout));
        }
    }
}
