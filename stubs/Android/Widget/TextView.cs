// Stand-in for Mono.Android (Android.Widget text views): they keep their text and fire the text events.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class TextView : View
    {
        private Java.Lang.ICharSequence text = new Java.Lang.String(string.Empty);

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected TextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public string Text
        {
            get => text.ToString();
            set => TextFormatted = new Java.Lang.String(value ?? string.Empty);
        }

        // Setting text fires BeforeTextChanged, TextChanged and AfterTextChanged, as Android does.
        public Java.Lang.ICharSequence TextFormatted
        {
            get => text;
            set
            {
                var old = text.ToString();
                var next = value ?? new Java.Lang.String(string.Empty);
                var nextText = next.ToString();
                BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, nextText.Length));
                text = next;
                // The transformed text is discarded in this stub, so the transformation is only
                // invoked. Android displays the transformed text.
                TransformationMethod?.GetTransformationFormatted(next, this);
                TextChanged?.Invoke(this, new TextChangedEventArgs(nextText, 0, old.Length, nextText.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(next));
            }
        }

        public void SetText(string value) => Text = value;

        public void SetText(int resid) => Text = Context.Resources.GetString(resid);

        public int Length() => text.ToString().Length;

        public string Hint
        {
            get => HintFormatted?.ToString();
            set => HintFormatted = value == null ? null : new Java.Lang.String(value);
        }

        public Java.Lang.ICharSequence HintFormatted { get; set; }

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public ITransformationMethod TransformationMethod { get; set; }

        public ColorStateList TextColors { get; private set; } = ColorStateList.ValueOf(Color.Black);

        public int CurrentTextColor => TextColors.DefaultColor;

        public void SetTextColor(Color color) => TextColors = ColorStateList.ValueOf(color);

        public void SetTextColor(ColorStateList colors) => TextColors = colors;

        /// <summary>
        /// The setter stores the value as given, and the default of 14 is unscaled. Android's plain
        /// setTextSize treats the value as sp and stores scaled pixels.
        /// </summary>
        public float TextSize { get; set; } = 14f;

        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, DisplayMetrics.Device);

        public GravityFlags Gravity { get; set; }

        public int MaxLines { get; set; } = int.MaxValue;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        /// <summary>
        /// Only MaxLines changes in this stub. Android's setSingleLine also changes the input type
        /// and the transformation method.
        /// </summary>
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            CompoundDrawables = new[] { left, top, right, bottom };
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
        {
            Drawable Get(int id) => id == 0 ? null : Context.Resources.GetDrawable(id, null);
            CompoundDrawables = new[] { Get(left), Get(top), Get(right), Get(bottom) };
        }

        public Drawable[] GetCompoundDrawables() => CompoundDrawables ?? new Drawable[4];

        private Drawable[] CompoundDrawables { get; set; }

        internal override void ApplyXmlAttributes(IAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var value = attrs.GetAttributeValue(Android.Content.Res.ResourceReferences.AndroidNamespace, "text");
            if (value != null)
            {
                Text = ResourceReferences.ResolveString(Context, value);
            }
            var hint = attrs.GetAttributeValue(Android.Content.Res.ResourceReferences.AndroidNamespace, "hint");
            if (hint != null)
            {
                Hint = ResourceReferences.ResolveString(Context, hint);
            }
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
            FocusableInTouchMode = true;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Focusable = true;
            FocusableInTouchMode = true;
        }

        /// <summary>
        /// This constructor leaves Focusable and FocusableInTouchMode unset, unlike the other two
        /// constructors here. Android's EditText is focusable from its default style in every
        /// constructor.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected EditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int SelectionStart { get; private set; }

        public int SelectionEnd { get; private set; }

        /// <summary>
        /// No bounds check is made in this stub. Android throws IndexOutOfBoundsException when the
        /// index lies outside the text.
        /// </summary>
        public void SetSelection(int index)
        {
            SelectionStart = index;
            SelectionEnd = index;
        }

        public void SelectAll()
        {
            SelectionStart = 0;
            SelectionEnd = Length();
        }

        public string Error { get; set; }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Button(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context)
        {
        }

        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked { get; set; }

        public void Toggle() => Checked = !Checked;
    }

    public partial class CompoundButton : Button
    {
        private bool isChecked;
        private IOnCheckedChangeListener checkedChangeListener;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CompoundButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        // Fires CheckedChange only when the state changes, as Android does.
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                checkedChangeListener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => checkedChangeListener = listener;

        public virtual void Toggle() => Checked = !Checked;

        // A click toggles the button, then runs the click listeners.
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        internal override void ApplyXmlAttributes(IAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var value = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "checked");
            if (value != null)
            {
                Checked = ResourceReferences.ResolveBoolean(Context, value);
            }
        }

        public interface IOnCheckedChangeListener : Android.Runtime.IJavaObject
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CheckBox(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
