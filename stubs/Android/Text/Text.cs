// Stand-in for Android.Text (text events and watchers, IEditable, input types, filters, Html, TextUtils) (Mono.Android is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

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
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        TextVariationPersonName = 96,
        TextVariationUri = 16,
        TextFlagCapCharacters = 4096,
        TextFlagCapWords = 8192,
        TextFlagCapSentences = 16384,
        TextFlagAutoCorrect = 32768,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        NumberVariationPassword = 16,
        DatetimeVariationDate = 16,
        DatetimeVariationTime = 32,
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public interface IEditable : ISpanned
    {
        IEditable Append(string text);
        IEditable Append(Java.Lang.ICharSequence text);
        IEditable Insert(int where, string text);
        IEditable Replace(int st, int en, string text);
        IEditable Delete(int st, int en);
        void Clear();
    }

    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public interface IInputFilter
    {
        Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    /// <summary>Caps the length of a text view's text (android:maxLength).</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; }

        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Unlike Android's LengthFilter, the cut is not moved back when it would split a
            // surrogate pair, so half of an emoji can be kept.
            var keep = Max - (dest.Length() - (dend - dstart));
            if (keep >= end - start) return null;
            if (keep <= 0) return new Java.Lang.String(string.Empty);
            return new Java.Lang.String(source.ToString().Substring(start, keep));
        }
    }

    public class InputFilterAllCaps : Java.Lang.Object, IInputFilter
    {
        /// <summary>
        /// This always returns a new copy, upper-cased with the invariant culture. Android's
        /// AllCaps returns null when nothing needs changing and keeps the source's spans.
        /// </summary>
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
            => new Java.Lang.String(source.ToString().Substring(start, end - start).ToUpperInvariant());
    }

    /// <summary>Text with (ignored) styling spans.</summary>
    public class SpannableString : Java.Lang.Object, ISpanned
    {
        private readonly string _text;

        public SpannableString(string text)
        {
            _text = text ?? string.Empty;
        }

        public SpannableString(Java.Lang.ICharSequence text)
            : this(text?.ToString())
        {
        }

        public int Length() => _text.Length;
        public char CharAt(int index) => _text[index];
        public override string ToString() => _text;
        public IEnumerator<char> GetEnumerator() => _text.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _text.GetEnumerator();
        /// <summary>
        /// The empty body drops spans, unlike Android, which stores them for styling and links.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        private readonly System.Text.StringBuilder _text;

        public SpannableStringBuilder()
            : this(string.Empty)
        {
        }

        public SpannableStringBuilder(string text)
        {
            _text = new System.Text.StringBuilder(text ?? string.Empty);
        }

        public int Length() => _text.Length;
        public char CharAt(int index) => _text[index];
        public override string ToString() => _text.ToString();
        public IEnumerator<char> GetEnumerator() => _text.ToString().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IEditable Append(string text) { _text.Append(text); return this; }
        public IEditable Append(Java.Lang.ICharSequence text) { _text.Append(text?.ToString()); return this; }
        public IEditable Insert(int where, string text) { _text.Insert(where, text); return this; }
        public IEditable Replace(int st, int en, string text) { _text.Remove(st, en - st).Insert(st, text); return this; }
        public IEditable Delete(int st, int en) { _text.Remove(st, en - st); return this; }
        public void Clear() => _text.Clear();
        /// <summary>
        /// The empty body drops spans here too, so none are kept.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }

    /// <summary>Html.FromHtml keeps the text of the markup (line breaks for br and p), without styling.</summary>
    public static class Html
    {
        public static ISpanned FromHtml(string source)
        {
            var text = Regex.Replace(source ?? string.Empty, @"<\s*br\s*/?>|</\s*p\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            return new SpannableString(System.Net.WebUtility.HtmlDecode(text));
        }

        /// <summary>
        /// The flags are ignored. On Android, ModeLegacy and ModeCompact separate block elements
        /// differently.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);

        /// <summary>
        /// This only HTML-encodes the plain text. Android's ToHtml also wraps paragraphs in p
        /// elements and turns spans into tags.
        /// </summary>
        public static string ToHtml(ISpanned text) => System.Net.WebUtility.HtmlEncode(text?.ToString() ?? string.Empty);
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(Java.Lang.ICharSequence str) => str == null || str.Length() == 0;
        public static string Join(string delimiter, IEnumerable<string> tokens) => string.Join(delimiter, tokens);

        public enum TruncateAt
        {
            Start = 0,
            Middle = 1,
            End = 2,
            Marquee = 3,
        }
    }

    public class TextChangedEventArgs : EventArgs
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

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    public interface ITransformationMethod
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }

    public class DigitsKeyListener : Java.Lang.Object
    {
        /// <summary>
        /// The accepted characters are ignored and no key filtering happens here, unlike Android,
        /// which limits input to those characters.
        /// </summary>
        public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener();
    }
}
