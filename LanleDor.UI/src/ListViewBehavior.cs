using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace LanleDor.UI
{
    public static class ListViewBehavior
    {
        /// <summary>
        /// The default is true, and a default value never triggers the callback, so no style is
        /// touched unless AllowSelect is set to false.
        /// </summary>
        public static DependencyProperty AllowSelect = DependencyProperty.RegisterAttached("AllowSelect", typeof(bool), typeof(ListViewBehavior), new UIPropertyMetadata(true, OnAllowSelectChanged));

        public static bool GetAllowSelect(ListView obj)
        {
            return (bool)obj.GetValue(AllowSelect);
        }
        public static void SetAllowSelect(ListView obj, bool value)
        {
            obj.SetValue(AllowSelect, value);
        }

        /// <summary>
        /// Handle the <see cref="AllowSelect"/> dependency property changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnAllowSelectChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // if the sender object is not of type ListView, then return
            if (!(sender is ListView))
                return;

            // otherwise, cast to list view
            ListView listView = sender as ListView;

            // get the value of the AllowSelect property and apply it
            bool newValue = GetAllowSelect(listView);

            OnAllowSelect(listView, newValue);
        }

        /// <summary>
        /// Selection is blocked by turning off hit testing on the item containers. Items then
        /// ignore all mouse input, while keyboard selection is unaffected.
        /// </summary>
        private static void OnAllowSelect(ListView listView, bool allowSelect)
        {
            // have to create an instance of list view item; this is used to set
            // the IsHitTestVisible dependency of the ListViewItem that is contained
            // within ListView
            Style itemContainerStyle = listView.ItemContainerStyle;
            Setter isHitTestVisibleSetter = null;

            // An explicit style without BasedOn stops any implicit ListViewItem style from
            // applying.
            if (itemContainerStyle == null)
            {
                itemContainerStyle = new Style(typeof(ListViewItem));
                listView.ItemContainerStyle = itemContainerStyle;
            }

            // search for any setters that have been defined on the list view item container style
            if (itemContainerStyle.Setters != null)
            {
                // Only direct setters are searched, not triggers or a BasedOn style.
                // SingleOrDefault throws if two setters target IsHitTestVisible.
                isHitTestVisibleSetter = (from s in itemContainerStyle.Setters
                              where s is Setter
                              select s).Cast<Setter>()
                              .SingleOrDefault(s => s.Property == ListViewItem.IsHitTestVisibleProperty);
            }

            // if the IsHitTestVisible has not been defined, then create the dependency property and
            // add it to the list view container item style
            if (isHitTestVisibleSetter == null)
            {
                isHitTestVisibleSetter = new Setter();
                isHitTestVisibleSetter.Property = ListViewItem.IsHitTestVisibleProperty;
                // WPF seals a style once it is applied, and after that its setters cannot be added
                // or changed. AllowSelect must therefore be set before item containers are
                // generated.
                itemContainerStyle.Setters.Add(isHitTestVisibleSetter);
            }

            // update the IsHitTestVisible setter with the specified value
            isHitTestVisibleSetter.Value = allowSelect;
        }
    }
}
