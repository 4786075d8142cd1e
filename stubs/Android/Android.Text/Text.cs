// Stand-in for the Android platform: Android.Text (spannable text, input types, text-change events) and Android.Text.Style/Method.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Text
{
    /// <summary>
    /// Imitates Android's spannable text with a string and a list of span tuples, and turns layout
    /// inputType strings into flags.
    /// </summary>
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, MaskClass = 15, MaskVariation = 4080, MaskFlags = 16773120,
        TextVariationNormal = 0, TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationPersonName = 96, TextVariationPassword = 128,
        TextVariationVisiblePassword = 144, TextVariationWebPassword = 224, NumberVariationPassword = 16, NumberFlagDecimal = 8192, NumberFlagSigned = 4096,
        TextFlagCapCharacters = 4096, TextFlagCapWords = 8192, TextFlagCapSentences = 16384, TextFlagAutoCorrect = 32768, TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288,
    }

    internal static class InputTypesParser
    {
        public static InputTypes Parse(string value)
        {
            InputTypes t = 0;
            foreach (var part in value.Split('|'))
            {
                // Tokens not listed, such as textUri or numberSigned, add only ClassText, whereas
                // Android maps each inputType name to its own bits.
                t |= part.Trim() switch
                {
                    "text" => InputTypes.ClassText, "number" => InputTypes.ClassNumber, "phone" => InputTypes.ClassPhone, "datetime" => InputTypes.ClassDatetime,
                    "textPassword" => InputTypes.ClassText | InputTypes.TextVariationPassword, "textVisiblePassword" => InputTypes.ClassText | InputTypes.TextVariationVisiblePassword,
                    "textWebPassword" => InputTypes.ClassText | InputTypes.TextVariationWebPassword, "numberPassword" => InputTypes.ClassNumber | InputTypes.NumberVariationPassword,
                    "textEmailAddress" => InputTypes.ClassText | InputTypes.TextVariationEmailAddress, "numberDecimal" => InputTypes.ClassNumber | InputTypes.NumberFlagDecimal,
                    "textCapCharacters" => InputTypes.ClassText | InputTypes.TextFlagCapCharacters, "textMultiLine" => InputTypes.ClassText | InputTypes.TextFlagMultiLine,
                    _ => InputTypes.ClassText,
                };
            }
            return t;
        }
    }

    [Flags]
    public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18, Paragraph = 51 }

    public interface ISpanned : Java.Lang.ICharSequence { }
    public interface ISpannable : ISpanned { }
    public interface IEditable : ISpannable { }

    public class SpannableString : Java.Lang.Object, ISpannable
    {
        internal readonly string text;
        internal readonly List<(Java.Lang.Object Span, int Start, int End, SpanTypes Flags)> spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public SpannableString(string source) { text = source ?? ""; }
        public SpannableString(Java.Lang.ICharSequence source)
        {
            text = source?.ToString() ?? "";
            if (source is SpannableString s) spans.AddRange(s.spans);
            if (source is SpannableStringBuilder b) spans.AddRange(b.spans);
        }

        public static SpannableString ValueOf(Java.Lang.ICharSequence source) => source as SpannableString ?? new SpannableString(source);
        public int Length() => text.Length;
        public char CharAt(int index) => text[index];
        public void SetSpan(Java.Lang.Object what, int start, int end, [GeneratedEnum] SpanTypes flags)
        {
            if (start < 0 || end > text.Length || start > end) throw new Java.Lang.RuntimeException($"setSpan ({start} ... {end}) ends beyond length {text.Length}");
            spans.RemoveAll(s => s.Span == what);
            spans.Add((what, start, end, flags));
        }
        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.Span == what);
        /// <summary>
        /// Spans that only touch the range at one end are returned here; Android skips them when
        /// both the span and the range are non-empty.
        /// </summary>
        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) =>
            spans.Where(s => s.Start <= end && s.End >= start && (type == null || type.Type.IsInstanceOfType(s.Span))).Select(s => s.Span).ToArray();
        /// <summary>
        /// An unattached span gives 0 here, for start and end alike, unlike Android, which returns
        /// -1.
        /// </summary>
        public int GetSpanStart(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.Span == tag).Start;
        public int GetSpanEnd(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.Span == tag).End;
        public override string ToString() => text;
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        readonly System.Text.StringBuilder sb = new System.Text.StringBuilder();
        internal readonly List<(Java.Lang.Object Span, int Start, int End, SpanTypes Flags)> spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();
        public SpannableStringBuilder() { }
        public SpannableStringBuilder(string text) { sb.Append(text); }
        public SpannableStringBuilder(Java.Lang.ICharSequence text) { Append(text); }
        public SpannableStringBuilder Append(Java.Lang.ICharSequence text)
        {
            int offset = sb.Length;
            sb.Append(text?.ToString());
            var source = text as SpannableString;
            if (source != null) foreach (var s in source.spans) spans.Add((s.Span, s.Start + offset, s.End + offset, s.Flags));
            if (text is SpannableStringBuilder b) foreach (var s in b.spans) spans.Add((s.Span, s.Start + offset, s.End + offset, s.Flags));
            return this;
        }
        /// <summary>
        /// Spans never grow here, whereas Android stretches a span that is inclusive at its end
        /// over text appended there.
        /// </summary>
        public SpannableStringBuilder Append(string text) { sb.Append(text); return this; }
        /// <summary>
        /// No range check here, unlike SpannableString.SetSpan and Android, which throw for a range
        /// outside the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, [GeneratedEnum] SpanTypes flags) { spans.RemoveAll(s => s.Span == what); spans.Add((what, start, end, flags)); }
        public int Length() => sb.Length;
        public char CharAt(int index) => sb[index];
        public override string ToString() => sb.ToString();
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(Java.Lang.ICharSequence str) => str == null || str.Length() == 0;
    }
}

namespace Android.Text.Style
{
    public class CharacterStyle : Java.Lang.Object { }

    public class BackgroundColorSpan : CharacterStyle
    {
        public BackgroundColorSpan(Android.Graphics.Color color) { BackgroundColor = color.ToArgb(); }
        public int BackgroundColor { get; }
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Android.Graphics.Color color) { ForegroundColor = color.ToArgb(); }
        public int ForegroundColor { get; }
    }

    public class StyleSpan : CharacterStyle
    {
        public StyleSpan(Android.Graphics.TypefaceStyle style) { Style = style; }
        public Android.Graphics.TypefaceStyle Style { get; }
    }
}

namespace Android.Text.Method
{
    public class PasswordTransformationMethod : Java.Lang.Object
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}
