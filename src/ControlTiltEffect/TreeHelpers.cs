using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ControlTiltEffect
{
    internal static class TreeHelpers
    {
        /// <summary>
        /// Return all ancestors of this node
        /// </summary>
        public static IEnumerable<FrameworkElement> GetVisualAncestors(this FrameworkElement node)
        {
            var parent = node.GetVisualParent();
            // Stops at the root or at the first parent that is not a FrameworkElement. It is
            // deferred, so the tree is read only while the caller enumerates.
            while (parent != null)
            {
                yield return parent;
                parent = parent.GetVisualParent();
            }
        }
        /// <summary>
        /// Cast an object's Parent as a FrameworkElement
        /// </summary>
        public static FrameworkElement GetVisualParent(this FrameworkElement node)
        {
            return VisualTreeHelper.GetParent(node) as FrameworkElement;
        }
    }
}
