// Stand-in: Syrinx2's MVC menu (MvcMenu, MenuItem), an outside library that is not served. Only
// what the web app uses: a tree of items (text, link) that MenuHelper fills and the layout shows.
using System.Collections.Generic;

namespace Syrinx2
{
    public class MvcMenu
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();
    }

    public class MenuItem
    {
        public MenuItem(string text, string url)
        {
            Text = text;
            Url = url;
        }

        public string Text { get; }
        /// <summary>An application path (~/...); null for an item that only opens its sub-items.</summary>
        public string Url { get; }
        public List<MenuItem> Items { get; } = new List<MenuItem>();
    }
}
