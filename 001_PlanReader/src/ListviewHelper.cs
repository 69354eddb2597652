/*
 * Small WPF ListView utilities: bring an item into view by index, map a clicked element back to
 * its ListViewItem by walking up the visual tree, and enumerate every descendant of a given type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PlanReader
{
    public class ListviewHelper
    {
        public static void ScrollListView(ListView lv, int index)
        {
            // A negative index or an empty list does nothing; an index past the end still reaches
            // the Items indexer and throws there.
            if (index < 0 || lv.Items.IsEmpty) return;
            if (lv.Items[index] != null)
                lv.ScrollIntoView(lv.Items[index]);
        }

        /// <summary>
        /// Climbs parents from the event's original source until a ListViewItem container is found,
        /// returning null if the click was outside any item.
        /// </summary>
        public static ListViewItem GetListViewItem(ListView LV, object originalSource)
        {
            var DepObj = (DependencyObject)originalSource;
            while (DepObj != null && !(DepObj is ListViewItem))
                DepObj = VisualTreeHelper.GetParent(DepObj);
            if (DepObj == null) return null;
            ListViewItem item = (ListViewItem)LV.ItemContainerGenerator.ItemFromContainer(DepObj);
            return item;
        }

        /// <summary>
        /// Lazy depth-first walk: each child is yielded before its own descendants, and a null root
        /// yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
    }
}
