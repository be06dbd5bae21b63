// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Binding): only the members WELVIZO calls.
using System;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.UI;

namespace MvvmCross.Platforms.Android.Binding.Target
{
    public abstract class MvxAndroidTargetBinding : MvvmCross.Binding.Bindings.Target.MvxConvertingTargetBinding
    {
        protected MvxAndroidTargetBinding(object target)
            : base(target)
        {
        }
    }

    // Text, two-way: the text the user types is written back after each change.
    public class MvxTextViewTextTargetBinding : MvxAndroidTargetBinding
    {
        public MvxTextViewTextTargetBinding(TextView target)
            : base(target)
        {
        }

        public override Type TargetType => typeof(string);

        /// <summary>
        /// In this stub the binding is two-way for every TextView, and edits are subscribed on any
        /// TextView. MvvmCross makes the text binding two-way only when the target is an EditText
        /// and leaves a plain TextView one-way.
        /// </summary>
        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            var textView = (TextView)target;
            var text = (string)value ?? string.Empty;
            if (textView.Text != text)
            {
                textView.Text = text;
            }
        }

        public override void SubscribeToEvents() => ((TextView)Target).AfterTextChanged += OnAfterTextChanged;

        private void OnAfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs args) => FireValueChanged(((TextView)Target).Text);

        protected override void Dispose(bool isDisposing) => ((TextView)Target).AfterTextChanged -= OnAfterTextChanged;
    }

    public class MvxCompoundButtonCheckedTargetBinding : MvxAndroidTargetBinding
    {
        public MvxCompoundButtonCheckedTargetBinding(CompoundButton target)
            : base(target)
        {
        }

        public override Type TargetType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value) => ((CompoundButton)target).Checked = (bool)value;

        public override void SubscribeToEvents() => ((CompoundButton)Target).CheckedChange += OnCheckedChange;

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs args) => FireValueChanged(((CompoundButton)Target).Checked);

        protected override void Dispose(bool isDisposing) => ((CompoundButton)Target).CheckedChange -= OnCheckedChange;
    }

    // Visibility from ViewStates, MvxVisibility or a bool; "Visible" and "Hidden" from a bool.
    public class MvxViewVisibilityTargetBinding : MvxAndroidTargetBinding
    {
        private readonly Func<object, ViewStates> _toViewState;

        public MvxViewVisibilityTargetBinding(View target, Func<object, ViewStates> toViewState)
            : base(target)
        {
            _toViewState = toViewState;
        }

        public override Type TargetType => typeof(object);

        protected override void SetValueImpl(object target, object value) => ((View)target).Visibility = _toViewState(value);

        public static ViewStates FromVisibility(object value)
        {
            switch (value)
            {
                case ViewStates state:
                    return state;
                case MvxVisibility visibility:
                    return visibility == MvxVisibility.Visible ? ViewStates.Visible : visibility == MvxVisibility.Hidden ? ViewStates.Invisible : ViewStates.Gone;
                case bool visible:
                    return visible ? ViewStates.Visible : ViewStates.Gone;
                default:
                    return ViewStates.Gone;
            }
        }
    }

    // Click / LongClick: the event runs the bound command if it can execute; for Click the view is
    // enabled only while the command can execute, as MvvmCross does.
    public class MvxViewCommandTargetBinding : MvxAndroidTargetBinding
    {
        private readonly bool _longClick;
        private ICommand _command;

        public MvxViewCommandTargetBinding(View target, bool longClick)
            : base(target)
        {
            _longClick = longClick;
            if (longClick)
            {
                target.LongClick += OnLongClick;
            }
            else
            {
                target.Click += OnClick;
            }
        }

        public override Type TargetType => typeof(ICommand);

        protected override void SetValueImpl(object target, object value)
        {
            if (_command != null)
            {
                _command.CanExecuteChanged -= OnCanExecuteChanged;
            }

            _command = value as ICommand;
            if (_command != null)
            {
                _command.CanExecuteChanged += OnCanExecuteChanged;
            }

            RefreshEnabled();
        }

        private void OnClick(object sender, EventArgs args) => Run();

        private void OnLongClick(object sender, View.LongClickEventArgs args) => Run();

        private void Run()
        {
            if (_command != null && _command.CanExecute(null))
            {
                _command.Execute(null);
            }
        }

        private void OnCanExecuteChanged(object sender, EventArgs args) => RefreshEnabled();

        private void RefreshEnabled()
        {
            if (!_longClick)
            {
                ((View)Target).Enabled = _command != null && _command.CanExecute(null);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            var view = (View)Target;
            view.Click -= OnClick;
            view.LongClick -= OnLongClick;
            if (_command != null)
            {
                _command.CanExecuteChanged -= OnCanExecuteChanged;
            }
        }
    }

    // ImageView "DrawableId" (a resource id) and "DrawableName" (a drawable resource name).
    public class MvxImageViewDrawableTargetBinding : MvxAndroidTargetBinding
    {
        private readonly bool _byName;

        public MvxImageViewDrawableTargetBinding(ImageView target, bool byName)
            : base(target)
        {
            _byName = byName;
        }

        public override Type TargetType => _byName ? typeof(string) : typeof(int);

        protected override void SetValueImpl(object target, object value)
        {
            var imageView = (ImageView)target;
            var id = _byName
                ? (string.IsNullOrEmpty((string)value) ? 0 : imageView.Context.Resources.GetIdentifier((string)value, "drawable", imageView.Context.PackageName))
                : (int)value;
            imageView.SetImageResource(id);
        }
    }

    // Colour plugin bindings: View "BackgroundColor", TextView "TextColor".
    public class MvxColorTargetBinding : MvxAndroidTargetBinding
    {
        private readonly Action<object, global::Android.Graphics.Color> _apply;

        public MvxColorTargetBinding(View target, Action<object, global::Android.Graphics.Color> apply)
            : base(target)
        {
            _apply = apply;
        }

        public override Type TargetType => typeof(object);

        protected override void SetValueImpl(object target, object value)
        {
            switch (value)
            {
                case global::Android.Graphics.Color color:
                    _apply(target, color);
                    break;
                case System.Drawing.Color color:
                    _apply(target, new global::Android.Graphics.Color(color.R, color.G, color.B, color.A));
                    break;
            }
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding
{
    // The Android default target bindings and default binding names, as MvvmCross registers them.
    public static class MvxAndroidTargetBindings
    {
        public static void Register(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextTargetBinding(view));
            registry.RegisterCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedTargetBinding(view));
            registry.RegisterCustomBindingFactory<View>("Visibility", view => new MvxViewVisibilityTargetBinding(view, MvxViewVisibilityTargetBinding.FromVisibility));
            registry.RegisterCustomBindingFactory<View>("Visible", view => new MvxViewVisibilityTargetBinding(view, value => value is true ? ViewStates.Visible : ViewStates.Gone));
            registry.RegisterCustomBindingFactory<View>("Hidden", view => new MvxViewVisibilityTargetBinding(view, value => value is true ? ViewStates.Gone : ViewStates.Visible));
            registry.RegisterCustomBindingFactory<View>("Click", view => new MvxViewCommandTargetBinding(view, false));
            registry.RegisterCustomBindingFactory<View>("LongClick", view => new MvxViewCommandTargetBinding(view, true));
            registry.RegisterCustomBindingFactory<ImageView>("DrawableId", view => new MvxImageViewDrawableTargetBinding(view, false));
            registry.RegisterCustomBindingFactory<ImageView>("DrawableName", view => new MvxImageViewDrawableTargetBinding(view, true));
            registry.RegisterCustomBindingFactory<View>("BackgroundColor", view => new MvxColorTargetBinding(view, (target, color) => ((View)target).SetBackgroundColor(color)));
            registry.RegisterCustomBindingFactory<TextView>("TextColor", view => new MvxColorTargetBinding(view, (target, color) => ((TextView)target).SetTextColor(color)));
        }

        public static void RegisterDefaultNames(IMvxBindingNameRegistry registry)
        {
            registry.AddOrOverwrite(typeof(Button), "Click");
            registry.AddOrOverwrite(typeof(CompoundButton), "Checked");
            registry.AddOrOverwrite(typeof(TextView), "Text");
        }
    }

    // Names for fluent bindings, e.g. For(v => v.BindTextFormatted()).
    public static class MvxAndroidPropertyBindingExtensions
    {
        /// <summary>
        /// This only supplies the name: Register in this file adds no factory for TextFormatted.
        /// MvvmCross registers a TextView target binding under that name.
        /// </summary>
        public static string BindTextFormatted(this TextView textView) => "TextFormatted";
    }
}

namespace MvvmCross.Plugin.Color.Platforms.Android
{
    public static class MvxColorExtensions
    {
        public static global::Android.Graphics.Color ToNativeColor(this System.Drawing.Color color)
            => new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
    }
}
