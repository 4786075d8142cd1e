/*
 * Android text helpers that strip spans from a SpannableString, append spannables to one, and
 * build a copy of a string with each occurrence of a search term given a background color. The
 * two-argument BuildHighlightString passes yellow and ignoreCase true to the full overload.
 */
using System;
using Android.Text;
using Android.Text.Style;
using QuameFen.Shared.Common.Extensions;
using DroidColor = Android.Graphics.Color;

namespace QuameFen.Shared.Droid.Extensions
{
    public static class SpannableStringExtensions
    {
        /// <summary>
        /// Only StyleSpan instances, such as bold or italic, are removed, and other span types
        /// stay. The string is changed in place and the same instance is returned.
        /// </summary>
        public static SpannableString RemoveAllSpans(this SpannableString ss)
        {
            // Replace all colored Strings with normal string:
            Java.Lang.Object[] allSpans = ss.GetSpans(0, ss.Length(), Java.Lang.Class.FromType(typeof(StyleSpan)));
            foreach (var allSpan in allSpans.OrEmptyIfNull())
            {
                StyleSpan s = allSpan as StyleSpan;

                if (s != null)
                {
                    ss.RemoveSpan(s);
                }
            }

            return ss;
        }

        /// <summary>
        /// Removes every BackgroundColorSpan, such as earlier highlights, changing ss in place and
        /// returning it.
        /// </summary>
        public static SpannableString RemoveBackgroundSpans(this SpannableString ss)
        {

            Java.Lang.Object[] allSpans = ss.GetSpans(0, ss.Length(), Java.Lang.Class.FromType(typeof(BackgroundColorSpan)));
            foreach (var allSpan in allSpans.OrEmptyIfNull())
            {
                BackgroundColorSpan s = allSpan as BackgroundColorSpan;
                if (s != null)
                {
                    ss.RemoveSpan(s);
                }
            }
            return ss;
        }

        public static SpannableString AppendSpans(this SpannableString ss, params ISpannable[] spans)
        {
            // The builder starts with ss's text and spans, and each spannable is appended in
            // argument order. The result is a new SpannableString rather than ss.
            SpannableStringBuilder ssb = new SpannableStringBuilder(ss);
            foreach (var span in spans.OrEmptyIfNull())
            {
                ssb.Append(span);
            }

            return SpannableString.ValueOf(ssb);
        }

        public static SpannableString BuildHighlightString(this String originalText, String textToHighlight)
        {
           return BuildHighlightString(originalText, textToHighlight, true, DroidColor.Yellow, 1);
        }

        public static SpannableString BuildHighlightString(this String originalText, String textToHighlight, Boolean ignoreCase, DroidColor highlightColor, float colorAlpha)
        {
            SpannableString ss = null;
            // A null originalText yields null, and an empty text or empty search term yields the
            // text with no highlighting.
            if (originalText != null)
            {
                ss = new SpannableString(originalText);

                if (String.IsNullOrEmpty (originalText) || String.IsNullOrEmpty (textToHighlight))
                {
                    return ss;
                }

                var strNormal = originalText.ToLower ();
                var strSelected = textToHighlight.ToLower ();

                ss = ss.RemoveBackgroundSpans ();

                // With ignoreCase, matching runs on lowercased copies, and the spans are placed on
                // the original text at the same offsets.
                int nOffset = ignoreCase ? strNormal.IndexOf (strSelected) : originalText.IndexOf (textToHighlight);

                while (nOffset != -1)
                {
                    // ExclusiveExclusive keeps text inserted at either edge of a match out of the
                    // highlight.
                    ss.SetSpan(new BackgroundColorSpan(highlightColor), nOffset, nOffset + textToHighlight.Length, SpanTypes.ExclusiveExclusive);
                    // The search resumes after the end of the previous match, so matches never
                    // overlap. For example, "abcABC" with "bc" and ignoreCase finds offsets 1 and
                    // 4 and colors 1–3 and 4–6. The next search, from 6, returns -1.
                    nOffset = ignoreCase ? strNormal.IndexOf (strSelected, nOffset + textToHighlight.Length) : originalText.IndexOf (textToHighlight, nOffset + textToHighlight.Length);
                }
            }
            return ss;
        }
    }
}
