/*
 * Lazily walks a MenuItem tree depth-first in pre-order, yielding each item before its
 * descendants.
 */
using System.Collections.Generic;
using branolix.m.UI;
using branolix.m.Sdk;

namespace App.Dialogs
{
    public static class MenuItemExtensions
    {
        public static IEnumerable<MenuItem> Flatten(this MenuItem item)
        {
            yield return item;

            // Children are visited in SubItems order.
            foreach (var subItem in item.SubItems)
                foreach (var descendant in subItem.Flatten())
                    yield return descendant;
        }
    }
}
