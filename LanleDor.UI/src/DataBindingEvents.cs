using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace LanleDor.UI
{
    /// <summary>
    /// Defines a set of data binding events that represent
    /// a simple 'DataBound' event for data-bound controls.
    /// </summary>
    public static class DataBindingEvents
    {
        /// <summary>
        /// Defines the 'DataBound' event.
        /// </summary>
        public static readonly RoutedEvent DataBoundEvent = EventManager.RegisterRoutedEvent("DataBound", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FrameworkElement));

        /// <summary>
        /// Adds a data-bound event handler a databount framework element.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void AddDataBoundHandler(DependencyObject d, RoutedEventHandler handler)
        {
            // check for the framework element object
            FrameworkElement frameworkElementObject = d as FrameworkElement;
            // Elements that are not FrameworkElements are ignored without error, because
            // TargetUpdated is defined on FrameworkElement.
            if (frameworkElementObject != null)
            {
                frameworkElementObject.AddHandler(DataBindingEvents.DataBoundEvent, handler);
                // TargetUpdated fires only for bindings that set NotifyOnTargetUpdated=True, so
                // without that DataBound is never raised. Each call adds another OnDataBound
                // subscription, so two calls raise DataBound twice per update.
                frameworkElementObject.TargetUpdated += new EventHandler<DataTransferEventArgs>(OnDataBound);
            }
        }

        /// <summary>
        /// Removes a data-bound event handler a databount framework element.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void RemoveDataBoundHandler(DependencyObject d, RoutedEventHandler handler)
        {
            // check for the framework element object
            FrameworkElement frameworkElementObject = d as FrameworkElement;
            if (frameworkElementObject != null)
            {
                frameworkElementObject.RemoveHandler(DataBindingEvents.DataBoundEvent, handler);
                // This removes one OnDataBound subscription even if other DataBound handlers on
                // the element still depend on it.
                frameworkElementObject.TargetUpdated -= new EventHandler<DataTransferEventArgs>(OnDataBound);
            }
        }

        /// <summary>
        /// Handles the actual data-bound event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnDataBound(object sender, DataTransferEventArgs e)
        {
            // check for the item control
            if (e.TargetObject is ItemsControl)
            {
                // Only an ItemsControl with a non-null ItemsSource raises the event. It bubbles up
                // from that control, and updates on other elements are dropped.
                ItemsControl itemsControlObject = e.TargetObject as ItemsControl;
                if (itemsControlObject.ItemsSource != null)
                    itemsControlObject.RaiseEvent(new RoutedEventArgs(DataBindingEvents.DataBoundEvent));
            }
        }
    }
}
