// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Binding.Views.MvxSpinner): only the members WELVIZO's layouts bind.
using System;
using System.Collections;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    // Shows the selected item; a touch lists the items in a dialog, as a spinner in dialog mode
    // does, and the one picked becomes SelectedItem (bound two-way through SelectedItemChanged).
    public class MvxSpinner : FrameLayout
    {
        private readonly TextView _shown;
        private object _selectedItem;

        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _shown = new TextView(context);
            AddView(_shown);
            Click += (sender, args) => ShowItems();
        }

        public IEnumerable ItemsSource { get; set; }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                _shown.Text = value?.ToString() ?? string.Empty;
            }
        }

        public event EventHandler SelectedItemChanged;

        private void ShowItems()
        {
            var items = ItemsSource?.Cast<object>().ToList() ?? new System.Collections.Generic.List<object>();
            new AlertDialog.Builder(Context)
                .SetItems(items.Select(x => x?.ToString() ?? string.Empty).ToArray(), (sender, args) =>
                {
                    SelectedItem = items[args.Which];
                    SelectedItemChanged?.Invoke(this, EventArgs.Empty);
                })
                .Show();
        }
    }
}
