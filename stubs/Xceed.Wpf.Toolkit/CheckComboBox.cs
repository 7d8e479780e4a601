// Stand-in for Xceed.Wpf.Toolkit.CheckComboBox: a list of the items in which several can be
// chosen. The choice is kept in step both ways with SelectedItemsOverride (the view model's
// list) and with SelectedValue, the chosen items joined by Delimiter.
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Unlike Xceed's CheckComboBox, which shows its items in a drop-down, this is a plain ListBox
    /// with every item always in view.
    /// </summary>
    public class CheckComboBox : ListBox
    {
        public static readonly DependencyProperty SelectedItemsOverrideProperty =
            DependencyProperty.Register(nameof(SelectedItemsOverride), typeof(IList), typeof(CheckComboBox),
                new PropertyMetadata(null, (d, e) => ((CheckComboBox)d).SelectFrom(((IList)e.NewValue)?.Cast<object>().Select(i => i.ToString()).ToArray())));

        public static readonly DependencyProperty DelimiterProperty =
            DependencyProperty.Register(nameof(Delimiter), typeof(string), typeof(CheckComboBox), new PropertyMetadata(","));

        private bool _syncing;

        public CheckComboBox()
        {
            SelectionMode = SelectionMode.Multiple;
            SelectionChanged += (s, e) =>
            {
                if (_syncing || SelectedItemsOverride == null) return;
                foreach (var item in e.RemovedItems) SelectedItemsOverride.Remove(item);
                foreach (var item in e.AddedItems) if (!SelectedItemsOverride.Contains(item)) SelectedItemsOverride.Add(item);
            };
        }

        public IList SelectedItemsOverride
        {
            get => (IList)GetValue(SelectedItemsOverrideProperty);
            set => SetValue(SelectedItemsOverrideProperty, value);
        }

        public string Delimiter
        {
            get => (string)GetValue(DelimiterProperty);
            set => SetValue(DelimiterProperty, value);
        }

        /// <summary>
        /// A plain property hiding ListBox's, whereas Xceed's SelectedValue is a dependency
        /// property, so a binding cannot target this one.
        /// </summary>
        public new string SelectedValue
        {
            get => string.Join(Delimiter, SelectedItems.Cast<object>());
            set
            {
                string[] values = (value ?? "").Split(new[] { Delimiter }, System.StringSplitOptions.RemoveEmptyEntries);
                SelectFrom(values);
                if (SelectedItemsOverride == null) return;
                _syncing = true;
                SelectedItemsOverride.Clear();
                foreach (var item in SelectedItems) SelectedItemsOverride.Add(item);
                _syncing = false;
            }
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            SelectFrom(SelectedItemsOverride?.Cast<object>().Select(i => i.ToString()).ToArray());
        }

        private void SelectFrom(string[] values)
        {
            if (values == null) return;
            _syncing = true;
            SelectedItems.Clear();
            foreach (var item in Items) if (values.Contains(item.ToString())) SelectedItems.Add(item);
            _syncing = false;
        }
    }
}
