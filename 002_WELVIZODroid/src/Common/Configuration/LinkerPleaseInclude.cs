/*
 * Keeps framework members that are reached only through reflection or bindings from being removed
 * by the Xamarin.Android linker. Each Include overload subscribes to an event, reads or writes a
 * property, or calls a constructor, so the linker sees those members as used and keeps them. The
 * Preserve(AllMembers = true) attribute keeps these methods themselves, so their references
 * survive linking too. What the handlers and assignments would do at runtime is beside the point.
 * To keep another member, add a line that touches it in an Include method.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Input;
using Android.App;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.IoC;

namespace WELVIZO.Droid.Common.Configuration
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class LinkerPleaseInclude
    {
        public EventAttributes Include(EventInfo info)
        {
            EventAttributes eventAttributes = info.Attributes;
            // Creating a ComAwareEventInfo and calling ToString keeps its constructor and ToString
            // method. The null arguments are never used for real work.
            new ComAwareEventInfo(null, default(string)).ToString();
            return eventAttributes;
        }

        public void Include(Button button)
        {
            // The handler reads and writes Text, which keeps the getter, the setter and the Click
            // event together. The null check only makes sure the assignment has a value of the
            // right type.
            button.Click += (s, e) => button.Text = button.Text == null ? "" : button.Text;
        }

        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => checkBox.Checked = !checkBox.Checked;
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => @switch.Checked = !@switch.Checked;
        }

        public void Include(View view)
        {
            // Keeps View.Click and the ContentDescription getter and setter. These are base View
            // members, so every view subtype uses the same kept members.
            view.Click += (s, e) => view.ContentDescription = view.ContentDescription == null ? "" : view.ContentDescription;
        }

        public void Include(TextView text)
        {
            text.TextChanged += (object sender, Android.Text.TextChangedEventArgs args) =>
            text.Text = text.Text == null ? "" : text.Text;

            // The empty AfterTextChanged handler is enough to keep that event. Only the add
            // accessor has to be referenced.
            text.AfterTextChanged += (object sender, Android.Text.AfterTextChangedEventArgs args) => { };
            text.Hint = text.Hint == null ? "" : text.Hint;
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged += (object sender, Android.Text.TextChangedEventArgs args) =>
            text.Text = text.Text == null ? "" : text.Text;
            text.Hint = text.Hint == null ? "" : text.Hint;
        }

        public void Include(CompoundButton cb)
        {
            // All three text events on CompoundButton get empty handlers, because subscribing
            // alone keeps each event.
            cb.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) => { };
            cb.AfterTextChanged += (object sender, Android.Text.AfterTextChangedEventArgs e) => { };
            cb.BeforeTextChanged += (object sender, Android.Text.TextChangedEventArgs e) => { };
            cb.CheckedChange += (object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs args) => cb.Checked = !cb.Checked;
        }

        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += (object sender, SeekBar.ProgressChangedEventArgs args) => sb.Progress = sb.Progress + 1;
        }

        public void Include(Activity act)
        {
            act.Title = act.Title == null ? "" : act.Title;
        }

        public void Include(System.Collections.Specialized.INotifyCollectionChanged changed)
        {
            // Reading each NotifyCollectionChangedEventArgs property inside string.Format keeps
            // those getters, which collection bindings read by reflection.
            changed.CollectionChanged += (s, e) => { var a = string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex, e.OldItems, e.OldStartingIndex); };
        }

        public void Include(ICommand command)
        {
            command.CanExecuteChanged += (s, e) => { if (command.CanExecute(null)) { command.Execute(null); } };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // Calling the parameterless constructor keeps it, so MvxPropertyInjector can still be
            // created after linking.
            injector = new MvxPropertyInjector();
        }

        public void Include(System.ComponentModel.INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) => { var s = e.PropertyName; };
        }

        public string Include(System.ComponentModel.PropertyChangedEventArgs e)
        {
            return e.PropertyName;
        }

        public object Include(EventHandler<object> e)
        {
            return e.Target;
        }

        /// <summary>
        /// Setting Visibility on each layout and reading TotalScrollRange keeps those members for
        /// the support design and layout classes. Any int result serves, because the only purpose
        /// is to reference the property.
        /// </summary>
        public int Include(AppBarLayout appBarLayout, CoordinatorLayout layout, LinearLayout ll, FrameLayout ff, RelativeLayout rr)
        {
            ll.Visibility = ViewStates.Gone;
            layout.Visibility = ViewStates.Gone;
            ff.Visibility = ViewStates.Gone;
            rr.Visibility = ViewStates.Gone;
            return appBarLayout.TotalScrollRange;
        }

        public void Include(Android.Widget.ImageView imgView, TextInputLayout textInput, TextInputEditText text)
        {
            imgView.CropToPadding = true;
            imgView.CropToPadding = true;
            // An empty ColorStateList is built only to reference its constructor and the
            // BackgroundTintList setter. ValueOf and ImageTintMode on the next lines keep the
            // other tint members.
            imgView.BackgroundTintList = new Android.Content.Res.ColorStateList(new int[][] { }, new int[] { });
            imgView.ImageTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White);
            imgView.ImageTintMode = Android.Graphics.PorterDuff.Mode.Add;
            textInput.Click += (sender, args) => {
            };
            text.TextChanged += (sender, args) => { };
        }

        public void Include(ProgressBar progressBar)
        {
            progressBar.Click += (sender, args) => { };
        }

        /// <summary>
        /// Naming the behavior type as a parameter is enough to keep the class. Such behaviors are
        /// usually named only in layout XML, so nothing else in code refers to them.
        /// </summary>
        public void Include(MvvmCross.Droid.Support.Design.Behaviors.MvxScrollAwareGrowShrinkFABBehavior behavior)
        {
        }

        public void Include(MvvmCross.Droid.Support.Design.Behaviors.MvxScrollAwareTranslationHideBottomBarBehavior behavior)
        {
        }

        public void Include(MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerViewHolder mvxRecyclerView)
        {
            mvxRecyclerView.Click += (e, a) => { };
            mvxRecyclerView.LongClick += (e, a) => { };
        }

        public void Include(MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView mvxRecyclerView)
        {
            mvxRecyclerView.Click += (e, a) => { };
            mvxRecyclerView.LongClick += (e, a) => { };
        }

        public void Include(MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates.MvxDefaultTemplateSelector templateSelector)
        {
            // Calling both the parameterless constructor and the int constructor keeps both
            // overloads. Item template selectors can be created either way.
            new MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates.MvxDefaultTemplateSelector();
            new MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates.MvxDefaultTemplateSelector(1);
        }

        public void Include(RecyclerView.ViewHolder vh, MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView list)
        {
            vh.ItemView.Click += (sender, args) => { };
            vh.ItemView.LongClick += (sender, args) => { };
            // Assigning ItemsSource keeps its setter on MvxRecyclerView, which bindings set by
            // reflection.
            list.ItemsSource = null;
            list.Click += (sender, args) => { };
        }
    }
}
