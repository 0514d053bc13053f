/*
 * Stand-in for the Rg.Plugins.Popup package (not served by the NuGet here): a page shown over the
 * navigation page, and one stack of them. Only the members the app calls. PushAsync puts a popup on
 * top of the stack, PopAsync takes the top one off; whoever draws the screen shows the top popup.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public static class PopupNavigation
    {
        static readonly List<PopupPage> pila = new List<PopupPage>();

        public static IReadOnlyList<PopupPage> PopupStack => pila;

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            pila.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public static Task PopAsync(bool animate = true)
        {
            if (pila.Count == 0)
                throw new IndexOutOfRangeException("No Page in PopupStack");
            PopupPage page = pila[pila.Count - 1];
            pila.RemoveAt(pila.Count - 1);
            page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Services;

    public static class NavigationExtension
    {
        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.PopAsync(animate);
        }
    }
}
