// Stand-in for the Android support library v7/v14 preferences: preferences built from the app's xml resource, with change events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V7.Preferences
{
    using View = Android.Views.View;

    public partial class Preference : Java.Lang.Object
    {
        public Preference(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public string Key { get; set; }

        private string title;
        private string summary;

        public string Title
        {
            get => title;
            set
            {
                title = value;
                Changed?.Invoke();
            }
        }

        public string Summary
        {
            get => summary;
            set
            {
                summary = value;
                Changed?.Invoke();
            }
        }

        // Stand-in only: refreshes the row that shows this preference.
        internal Action Changed;

        public bool Enabled { get; set; } = true;

        public bool Visible { get; set; } = true;

        public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;

        public event EventHandler<PreferenceClickEventArgs> PreferenceClick;

        // As Android: asks the change listeners; false means the new value is refused.
        public bool CallChangeListener(Java.Lang.Object newValue)
        {
            var args = new PreferenceChangeEventArgs(true, this, newValue);
            PreferenceChange?.Invoke(this, args);
            return args.Handled;
        }

        // Stand-in only: the user taps the preference.
        public virtual void PerformClick()
        {
            if (!Enabled)
            {
                return;
            }
            OnClick();
            PreferenceClick?.Invoke(this, new PreferenceClickEventArgs(true, this));
        }

        protected virtual void OnClick()
        {
        }

        internal virtual void ReadXml(XElement element)
        {
            Key = Attr(element, "key");
            var title = Attr(element, "title");
            Title = title == null ? null : ResourceReferences.ResolveString(Context, title);
            var summary = Attr(element, "summary");
            Summary = summary == null ? null : ResourceReferences.ResolveString(Context, summary);
            var enabled = Attr(element, "enabled");
            if (enabled != null)
            {
                Enabled = ResourceReferences.ResolveBoolean(Context, enabled);
            }
        }

        // Stand-in only: the row a preference list shows: its title and summary; a tap on it is a tap on the preference.
        internal virtual View CreateView(Context context)
        {
            var row = new Android.Widget.LinearLayout(context) { Orientation = Android.Widget.Orientation.Vertical };
            var titleView = new Android.Widget.TextView(context);
            var summaryView = new Android.Widget.TextView(context);
            row.AddView(titleView);
            row.AddView(summaryView);
            row.Click += (s, e) => PerformClick();
            Changed += () =>
            {
                titleView.Text = Title;
                summaryView.Text = Summary;
                row.Enabled = Enabled;
            };
            Changed();
            return row;
        }

        internal static string Attr(XElement element, string name) => element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        public partial class PreferenceChangeEventArgs : EventArgs
        {
            public PreferenceChangeEventArgs(bool handled, Preference preference, Java.Lang.Object newValue)
            {
                Handled = handled;
                Preference = preference;
                NewValue = newValue;
            }

            public bool Handled { get; set; }

            public Preference Preference { get; }

            public Java.Lang.Object NewValue { get; }
        }

        public partial class PreferenceClickEventArgs : EventArgs
        {
            public PreferenceClickEventArgs(bool handled, Preference preference)
            {
                Handled = handled;
                Preference = preference;
            }

            public bool Handled { get; set; }

            public Preference Preference { get; }
        }
    }

    public partial class PreferenceGroup : Preference
    {
        private readonly List<Preference> preferences = new List<Preference>();

        public PreferenceGroup(Context context) : base(context)
        {
        }

        public int PreferenceCount => preferences.Count;

        public Preference GetPreference(int index) => preferences[index];

        /// <summary>
        /// Always appends and returns true with no check, so adding the same preference twice lists
        /// it twice; Android's PreferenceGroup returns true at once for a preference it already
        /// holds.
        /// </summary>
        public bool AddPreference(Preference preference)
        {
            preferences.Add(preference);
            return true;
        }

        public Preference FindPreference(string key)
        {
            foreach (var preference in preferences)
            {
                if (preference.Key == key)
                {
                    return preference;
                }
                var found = (preference as PreferenceGroup)?.FindPreference(key);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public partial class PreferenceScreen : PreferenceGroup
    {
        public PreferenceScreen(Context context) : base(context)
        {
        }
    }

    public partial class PreferenceCategory : PreferenceGroup
    {
        public PreferenceCategory(Context context) : base(context)
        {
        }
    }

    public abstract partial class TwoStatePreference : Preference
    {
        protected TwoStatePreference(Context context) : base(context)
        {
        }

        private bool isChecked;

        /// <summary>
        /// Setting Checked only stores the value and refreshes the row; unlike Android, which
        /// persists it under Key, nothing is written to shared preferences, so
        /// GetDefaultSharedPreferences never sees it.
        /// </summary>
        public bool Checked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                Changed?.Invoke();
            }
        }

        // Stand-in only: a switch that shows the title and the state; a tap or toggle on it is a tap on the preference.
        internal override View CreateView(Context context)
        {
            var row = new Android.Widget.LinearLayout(context) { Orientation = Android.Widget.Orientation.Vertical };
            var widget = new PreferenceSwitch(context, this);
            var summaryView = new Android.Widget.TextView(context);
            row.AddView(widget);
            row.AddView(summaryView);
            Changed += () =>
            {
                widget.Text = Title;
                widget.Show(Checked);
                summaryView.Text = Summary;
            };
            Changed();
            return row;
        }

        private sealed class PreferenceSwitch : Android.Widget.Switch
        {
            private readonly TwoStatePreference preference;

            public PreferenceSwitch(Context context, TwoStatePreference preference) : base(context)
            {
                this.preference = preference;
            }

            public void Show(bool value) => base.Checked = value;

            public override bool Checked
            {
                get => base.Checked;
                set
                {
                    if (value != preference.Checked)
                    {
                        preference.PerformClick();
                    }
                }
            }

            public override bool PerformClick()
            {
                preference.PerformClick();
                return true;
            }
        }

        protected override void OnClick()
        {
            var newValue = !Checked;
            if (CallChangeListener(newValue))
            {
                Checked = newValue;
            }
        }

        internal override void ReadXml(XElement element)
        {
            base.ReadXml(element);
            // Checked always comes from defaultValue in this stub; Android takes a value already
            // saved under the key first and uses defaultValue only when none is saved.
            var value = Attr(element, "defaultValue");
            if (value != null)
            {
                Checked = ResourceReferences.ResolveBoolean(Context, value);
            }
        }
    }

    public partial class SwitchPreferenceCompat : TwoStatePreference
    {
        public SwitchPreferenceCompat(Context context) : base(context)
        {
        }
    }

    public partial class CheckBoxPreference : TwoStatePreference
    {
        public CheckBoxPreference(Context context) : base(context)
        {
        }
    }

    public abstract partial class DialogPreference : Preference
    {
        protected DialogPreference(Context context) : base(context)
        {
        }
    }

    public partial class ListPreference : DialogPreference
    {
        public ListPreference(Context context) : base(context)
        {
        }

        public string[] Entries { get; set; } = new string[0];

        public string[] EntryValues { get; set; } = new string[0];

        private string value;

        /// <summary>
        /// As with Checked, the value is kept only in memory here; Android's ListPreference also
        /// persists it under Key.
        /// </summary>
        public string Value
        {
            get => value;
            set
            {
                this.value = value;
                Changed?.Invoke();
            }
        }

        public string Entry => FindIndexOfValue(Value) is int index && index >= 0 ? Entries.ElementAtOrDefault(index) : null;

        public int FindIndexOfValue(string value) => Array.IndexOf(EntryValues, value);

        public void SetValueIndex(int index) => Value = EntryValues[index];

        // As Android: a tap opens a dialog listing the entries, the current one checked.
        protected override void OnClick()
        {
            new Android.App.AlertDialog.Builder(Context)
                .SetTitle(Title)
                .SetSingleChoiceItems(Entries, FindIndexOfValue(Value), (s, e) =>
                {
                    ((Android.App.Dialog)s).Dismiss();
                    PickEntry(e.Which);
                })
                .SetNegativeButton("Cancel", (s, e) => { })
                .Show();
        }

        // Stand-in only: the user picks the entry at index in the list dialog.
        public void PickEntry(int index)
        {
            var newValue = EntryValues[index];
            if (CallChangeListener(newValue))
            {
                Value = newValue;
            }
        }

        internal override void ReadXml(XElement element)
        {
            base.ReadXml(element);
            var resources = Context.Resources;
            var entries = Attr(element, "entries");
            if (entries != null)
            {
                Entries = resources.GetStringArray(resources.RequireReference(entries));
            }
            var entryValues = Attr(element, "entryValues");
            if (entryValues != null)
            {
                EntryValues = resources.GetStringArray(resources.RequireReference(entryValues));
            }
            // Value is set straight from defaultValue, or to null when the attribute is absent,
            // and never from saved preferences as Android would.
            Value = Attr(element, "defaultValue");
        }
    }

    public partial class PreferenceManager : Java.Lang.Object
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }

    public abstract partial class PreferenceFragmentCompat : Android.Support.V4.App.Fragment
    {
        protected PreferenceFragmentCompat()
        {
        }

        protected PreferenceFragmentCompat(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PreferenceScreen PreferenceScreen { get; set; }

        public abstract void OnCreatePreferences(Bundle savedInstanceState, string rootKey);

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            OnCreatePreferences(savedInstanceState, Arguments?.GetString("android.support.v7.preference.PreferenceFragmentCompat.PREFERENCE_ROOT"));
        }

        // As Android: the preferences as a list of rows.
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var list = new Android.Widget.LinearLayout(inflater.Context) { Orientation = Android.Widget.Orientation.Vertical };
            AddRows(list, PreferenceScreen);
            return list;
        }

        private static void AddRows(ViewGroup list, PreferenceGroup group)
        {
            for (var i = 0; group != null && i < group.PreferenceCount; i++)
            {
                var preference = group.GetPreference(i);
                if (preference.Visible)
                {
                    list.AddView(preference.CreateView(list.Context));
                }
                // Children of a group are listed even when the group itself is hidden; Android
                // leaves out the whole subtree of an invisible group.
                AddRows(list, preference as PreferenceGroup);
            }
        }

        public Preference FindPreference(string key) => PreferenceScreen?.FindPreference(key);

        // Builds the preference tree from xml/<name>.xml: PreferenceScreen, PreferenceCategory, SwitchPreference(Compat), CheckBoxPreference, ListPreference, Preference.
        public void AddPreferencesFromResource(int preferencesResId)
        {
            var document = RequireContext().Resources.GetXml(preferencesResId, "xml");
            var screen = PreferenceScreen ?? new PreferenceScreen(Context);
            Fill(screen, document.Root);
            PreferenceScreen = screen;
        }

        private void Fill(PreferenceGroup group, XElement element)
        {
            foreach (var child in element.Elements())
            {
                var preference = Create(child.Name.LocalName);
                preference.ReadXml(child);
                group.AddPreference(preference);
                if (preference is PreferenceGroup nested)
                {
                    Fill(nested, child);
                }
            }
        }

        private Preference Create(string name)
        {
            switch (name.Substring(name.LastIndexOf('.') + 1))
            {
                case "PreferenceScreen": return new PreferenceScreen(Context);
                case "PreferenceCategory": return new PreferenceCategory(Context);
                case "SwitchPreference": return new Android.Support.V14.Preferences.SwitchPreference(Context);
                case "SwitchPreferenceCompat": return new SwitchPreferenceCompat(Context);
                case "CheckBoxPreference": return new CheckBoxPreference(Context);
                case "ListPreference": return new ListPreference(Context);
                // Any other tag becomes a plain Preference in this stub, while Android's inflater
                // fails on a tag it cannot load as a preference class.
                default: return new Preference(Context);
            }
        }
    }
}

namespace Android.Support.V14.Preferences
{
    public partial class SwitchPreference : Android.Support.V7.Preferences.TwoStatePreference
    {
        public SwitchPreference(Context context) : base(context)
        {
        }
    }
}
