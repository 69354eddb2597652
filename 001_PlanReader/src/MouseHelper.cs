using System;
using System.Windows;
using System.Windows.Input;

namespace PlanReader
{
    public class MouseHelper
    {
        /// <summary>
        /// The event arguments of a left mouse click, for calling a click handler from code.
        /// </summary>
        public static RoutedEventArgs MouseClickEvent()
        {
            MouseButtonEventArgs e = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left);
            e.RoutedEvent = UIElement.MouseLeftButtonDownEvent;
            return e;
        }
    }
}
