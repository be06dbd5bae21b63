// Stand-in for Mono.Android (Android.Text, Android.Text.Method, Android.Text.Style): text with spans, Html.FromHtml, text events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Android.Views;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        TextVariationUri = 16,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextFlagMultiLine = 131072
    }

    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34
    }

    [Flags]
    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63
    }

    public interface ISpanned : ICharSequence
    {
        int GetSpanStart(Java.Lang.Object tag);

        int GetSpanEnd(Java.Lang.Object tag);

        SpanTypes GetSpanFlags(Java.Lang.Object tag);

        Java.Lang.Object[] GetSpans(int start, int end, Class type);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);

        void RemoveSpan(Java.Lang.Object what);
    }

    public abstract partial class SpannableStringInternal : Java.Lang.Object, ISpanned
    {
        private readonly string text;
        protected readonly List<Span> spans = new List<Span>();

        protected SpannableStringInternal(string text)
        {
            this.text = text ?? string.Empty;
        }

        public int Length() => text.Length;

        public char CharAt(int index) => text[index];

        public int GetSpanStart(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.What == tag)?.Start ?? -1;

        public int GetSpanEnd(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.What == tag)?.End ?? -1;

        public SpanTypes GetSpanFlags(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.What == tag)?.Flags ?? 0;

        public Java.Lang.Object[] GetSpans(int start, int end, Class type)
        {
            // Spans that only touch the query range at one end are returned here too; Android
            // leaves them out when both the span and the range are non-empty, so GetSpans(3, 5,
            // null) with a span over 5..8 finds it here but not on Android.
            return spans.Where(s => (type == null || type.Type.IsInstanceOfType(s.What)) && s.Start <= end && s.End >= start)
                .Select(s => s.What).ToArray();
        }

        public override string ToString() => text;

        protected internal sealed class Span
        {
            public Java.Lang.Object What;
            public int Start;
            public int End;
            public SpanTypes Flags;
        }
    }

    public partial class SpannableString : SpannableStringInternal, ISpannable
    {
        public SpannableString(string source) : base(source)
        {
        }

        public SpannableString(ICharSequence source) : base(source?.ToString())
        {
            // Spans are copied only from these string classes; Android copies them from any
            // ISpanned source.
            if (source is SpannableStringInternal spanned)
            {
                spans.AddRange(spanned.CopySpans());
            }
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > Length() || start > end)
            {
                throw new IndexOutOfBoundsException("setSpan (" + start + " ... " + end + ") ends beyond length " + Length());
            }
            // Setting a span that is already attached moves it to the end of the list, changing
            // the order GetSpans returns; Android updates it in place.
            RemoveSpan(what);
            spans.Add(new Span { What = what, Start = start, End = end, Flags = flags });
        }

        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.What == what);
    }

    public partial class SpannedString : SpannableStringInternal
    {
        public SpannedString(string source) : base(source)
        {
        }

        public SpannedString(ICharSequence source) : base(source?.ToString())
        {
            if (source is SpannableStringInternal spanned)
            {
                spans.AddRange(spanned.CopySpans());
            }
        }
    }

    public abstract partial class SpannableStringInternal
    {
        internal IEnumerable<Span> CopySpans() => spans.Select(s => new Span { What = s.What, Start = s.Start, End = s.End, Flags = s.Flags }).ToList();
    }

    // A small HTML reader: text with line breaks for <br>, <p>, <div>, <li>; <a href> becomes a URLSpan.
    public partial class Html : Java.Lang.Object
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        /// <summary>
        /// The flags argument is ignored and only line breaks and links are produced; Android also
        /// turns tags such as b, i and font into style spans, and in legacy mode separates block
        /// tags by blank lines.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = new StringBuilder();
            var links = new List<Tuple<string, int, int>>();
            var openLinks = new Stack<Tuple<string, int>>();
            foreach (Match token in Regex.Matches(source ?? string.Empty, @"<(/?)([a-zA-Z0-9]+)([^>]*)>|[^<]+|<"))
            {
                if (!token.Groups[2].Success)
                {
                    text.Append(Regex.Replace(WebUtility.HtmlDecode(token.Value), @"\s+", " "));
                    continue;
                }
                var closing = token.Groups[1].Value == "/";
                var tag = token.Groups[2].Value.ToLowerInvariant();
                switch (tag)
                {
                    case "br":
                        text.Append('\n');
                        break;
                    case "p":
                    case "div":
                    case "h1":
                    case "h2":
                    case "h3":
                    case "li":
                        if (text.Length > 0 && text[text.Length - 1] != '\n')
                        {
                            text.Append('\n');
                        }
                        if (tag == "p" && closing)
                        {
                            text.Append('\n');
                        }
                        break;
                    case "a":
                        if (!closing)
                        {
                            var href = Regex.Match(token.Groups[3].Value, "href\\s*=\\s*[\"']([^\"']*)[\"']", RegexOptions.IgnoreCase);
                            openLinks.Push(Tuple.Create(href.Success ? WebUtility.HtmlDecode(href.Groups[1].Value) : null, text.Length));
                        }
                        else if (openLinks.Count > 0)
                        {
                            var open = openLinks.Pop();
                            if (open.Item1 != null)
                            {
                                links.Add(Tuple.Create(open.Item1, open.Item2, text.Length));
                            }
                        }
                        break;
                }
            }
            // Trailing line breaks are cut here, so "<p>a</p>" gives "a"; Android keeps the
            // trailing "\n\n".
            var result = new SpannableString(text.ToString().TrimEnd('\n'));
            foreach (var link in links)
            {
                result.SetSpan(new Android.Text.Style.URLSpan(link.Item1), link.Item2, System.Math.Min(link.Item3, result.Length()), SpanTypes.ExclusiveExclusive);
            }
            return result;
        }
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public partial class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(ICharSequence editable)
        {
            Editable = editable;
        }

        public ICharSequence Editable { get; }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod : Android.Runtime.IJavaObject
    {
        ICharSequence GetTransformationFormatted(ICharSequence source, View view);

        void OnFocusChanged(View view, ICharSequence sourceText, bool focused, FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect);
    }
}

namespace Android.Text.Style
{
    public abstract partial class CharacterStyle : Java.Lang.Object
    {
        protected CharacterStyle()
        {
        }

        protected CharacterStyle(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public abstract partial class ClickableSpan : CharacterStyle
    {
        protected ClickableSpan()
        {
        }

        protected ClickableSpan(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract void OnClick(View widget);
    }

    public partial class URLSpan : ClickableSpan
    {
        public URLSpan(string url)
        {
            URL = url;
        }

        /// <summary>
        /// The parcel is not read, so URL stays null; Android restores the URL from it.
        /// </summary>
        public URLSpan(Android.OS.Parcel src)
        {
        }

        protected URLSpan(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string URL { get; }

        // As Android: opens the link with an ACTION_VIEW intent from the view's context.
        public override void OnClick(View widget)
        {
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(URL));
            // Android also adds the package name as Browser.EXTRA_APPLICATION_ID and catches
            // ActivityNotFoundException; this call does neither.
            widget.Context.StartActivity(intent);
        }
    }

    public partial class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Android.Graphics.Color color)
        {
            ForegroundColor = color;
        }

        public int ForegroundColor { get; }
    }
}
