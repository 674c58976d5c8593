using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace SOLVEZA
{
    internal class myVisualTreeHelper
    {

        /// <summary>

        /// 按名字查找父对象

        /// </summary>

        /// <typeparam name="T">Type being searched for.</typeparam>

        /// <param name="obj">Child dependency object.</param>
        /// <param name="name">Parent name.</param>

        /// <returns>Returns a parent object for the child.</returns>

        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {

            // The search starts at the parent, so obj itself is never matched. A null or empty
            // name matches the nearest ancestor of type T.
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {

                if (parent is T)
                {

                    if (((T)parent).Name == name || String.IsNullOrEmpty(name))
                    {

                        return (T)parent;

                    }

                }

                parent = VisualTreeHelper.GetParent(parent);

            }

            return null;

        }


        /// <summary>

        /// 按名字查找子孙

        /// </summary>

        /// <typeparam name="T"></typeparam>

        /// <param name="obj"></param>

        /// <param name="name"> 'null' or empty value means no matching by name</param>

        /// <returns></returns>

        public static T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;

            T grandChild = null;



            // Depth-first, pre-order search. Each child is checked before its descendants, and a
            // child's whole subtree is searched before its next sibling. obj itself is never
            // checked.
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {

                child = VisualTreeHelper.GetChild(obj, i);



                if (child is T)
                {

                    // A null or empty name accepts the first element of type T found.
                    if (((T)child).Name == name || String.IsNullOrEmpty(name))
                    {

                        return (T)child;

                    }

                }



                // Recursion depth equals the depth of the visual tree below obj.
                grandChild = GetChildObject<T>(child, name);

                if (grandChild != null)

                    return grandChild;

            }

            return null;

        }

    }
}
