using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// The text of a numeric input with its number, the allowed and refused ranges and the
    /// replacements. Setting Text validates it (unless validation is disabled) and raises
    /// Validated; the numeric controls show the result.
    /// </summary>
    public class NumericValue
    {
        private string mText = string.Empty;
        private string mOriginalText = string.Empty;
        private double mNumber = double.NaN;
        private bool mValid;
        private bool mIsCurrentlyReplaced;
        private readonly RangeList mRanges = new RangeList();
        private readonly TextReplacementList mNumberReplacements = new TextReplacementList();

        public event EventHandler TextChanged;

        public event EventHandler Validated;

        public event EventHandler ValidateWhileDisabled;

        public NumericValue()
        {
            Culture = CultureInfo.CurrentCulture;
            NumberStyles = NumberStyles.Float;
        }

        /// <summary>
        /// The text as shown: a replaced value shows its replacement.
        /// </summary>
        public string Text
        {
            get { return mText; }
            set
            {
                var shown = mText;
                SetTextWithoutValidation(value);
                Validate(shown);
            }
        }

        /// <summary>
        /// The text as it was given, before any replacement.
        /// </summary>
        public string OriginalText
        {
            get { return mOriginalText; }
        }

        public RangeList Ranges
        {
            get { return mRanges; }
        }

        public TextReplacementList NumberReplacements
        {
            get { return mNumberReplacements; }
        }

        public NumberStyles NumberStyles { get; set; }

        public CultureInfo Culture { get; set; }

        public bool Valid
        {
            get { return ValidationDisabled ? !double.IsNaN(ToDouble()) : mValid; }
        }

        public bool ValidationDisabled { get; set; }

        public bool IsCurrentlyReplaced
        {
            get { return mIsCurrentlyReplaced; }
        }

        /// <summary>
        /// Stores the text without checking it; DoValidation checks it later.
        /// </summary>
        public void SetTextWithoutValidation(string text)
        {
            mOriginalText = text ?? string.Empty;
            mText = mOriginalText;
            mIsCurrentlyReplaced = false;
        }

        /// <summary>
        /// Checks the stored text: a replacement text or number is valid as it is; any other text
        /// must be a number in the culture and styles, inside an allowed range (where there is
        /// one) and inside no refused range. Raises Validated, or ValidateWhileDisabled while
        /// validation is disabled.
        /// </summary>
        public void DoValidation()
        {
            Validate(mText);
        }

        private void Validate(string shown)
        {
            if (ValidationDisabled)
            {
                if (shown != mText)
                {
                    TextChanged?.Invoke(this, EventArgs.Empty);
                }
                ValidateWhileDisabled?.Invoke(this, EventArgs.Empty);
                return;
            }
            var replacement = FindReplacement(mOriginalText, out mNumber);
            if (replacement != null)
            {
                mValid = true;
                mText = replacement.ItemToShow == TextOrNumberReplacementItemToShow.Text
                    ? replacement.Text : mNumber.ToString(Culture);
                mIsCurrentlyReplaced = mText != mOriginalText;
            }
            else
            {
                mText = mOriginalText;
                mIsCurrentlyReplaced = false;
                mValid = double.TryParse(mOriginalText, NumberStyles, Culture, out mNumber) && mRanges.Contains(mNumber);
                if (!mValid)
                {
                    mNumber = double.NaN;
                }
            }
            if (shown != mText)
            {
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
            Validated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The number of the text, NaN if the text is not valid.
        /// </summary>
        public double ToDouble()
        {
            // While validation waits (until the box is left), the number is that of the text as it stands.
            double number;
            if (ValidationDisabled)
                return FindReplacement(mOriginalText, out number) != null || (double.TryParse(mOriginalText, NumberStyles, Culture, out number) && mRanges.Contains(number)) ? number : double.NaN;
            return mValid ? mNumber : double.NaN;
        }

        /// <summary>The number in the value's culture (what a command sends).</summary>
        public override string ToString()
        {
            return ToDouble().ToString(Culture);
        }

        private TextOrNumberReplacement FindReplacement(string text, out double number)
        {
            foreach (var replacement in mNumberReplacements)
            {
                if (replacement.MatchesText(text))
                {
                    number = replacement.Number;
                    return replacement;
                }
            }
            if (double.TryParse(text, NumberStyles, Culture, out number))
            {
                foreach (var replacement in mNumberReplacements)
                {
                    if (replacement.MatchesNumber(number))
                    {
                        return replacement;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A range of numbers from Min to Max (both included), allowed or refused by Type.
        /// </summary>
        [Serializable]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class Range
        {
            public enum RangeType
            {
                /// <summary>
                /// numbers inside the range are valid
                /// </summary>
                WhiteList,
                /// <summary>
                /// numbers inside the range are invalid
                /// </summary>
                BlackList
            }

            public Range()
            {
            }

            public Range(double min, double max)
                : this(min, max, RangeType.WhiteList)
            {
            }

            public Range(double min, double max, RangeType type)
            {
                Min = min;
                Max = max;
                Type = type;
            }

            public double Min { get; set; }

            public double Max { get; set; }

            public RangeType Type { get; set; }

            public bool Contains(double number)
            {
                return number >= Min && number <= Max;
            }

            public string ToString(CultureInfo culture)
            {
                return ToString(culture, null);
            }

            /// <summary>
            /// The range as "[min; max]", the numbers in the given .NET number format.
            /// </summary>
            public string ToString(CultureInfo culture, string format)
            {
                return string.Format(culture, Strings.RangeInBrackets, Type, Min.ToString(format, culture), Max.ToString(format, culture));
            }

            public override string ToString()
            {
                return ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The ranges of a value: with no allowed range every number is allowed; a number inside a
        /// refused range is invalid.
        /// </summary>
        [Serializable]
        public class RangeList : List<Range>
        {
            public bool Contains(double number)
            {
                bool hasWhiteList = false, inWhiteList = false;
                foreach (var range in this)
                {
                    if (range.Type == Range.RangeType.BlackList)
                    {
                        if (range.Contains(number))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        hasWhiteList = true;
                        inWhiteList |= range.Contains(number);
                    }
                }
                return !hasWhiteList || inWhiteList;
            }

            /// <summary>
            /// The ranges as a hint such as "Valid numbers: [0; 100]".
            /// </summary>
            public string ToString(CultureInfo culture)
            {
                return ToString(culture, null);
            }

            public string ToString(CultureInfo culture, string format)
            {
                var valid = new List<string>();
                var invalid = new List<string>();
                foreach (var range in this)
                {
                    (range.Type == Range.RangeType.BlackList ? invalid : valid).Add(range.ToString(culture, format));
                }
                var text = new StringBuilder();
                if (valid.Count > 0 && invalid.Count > 0)
                {
                    text.Append(Strings.ValidAndInvalidNumbers).Append(' ').Append(string.Join(", ", valid.ToArray()))
                        .Append(" / ").Append(string.Join(", ", invalid.ToArray()));
                }
                else if (valid.Count > 0)
                {
                    text.Append(Strings.ValidNumbers).Append(' ').Append(string.Join(", ", valid.ToArray()));
                }
                else if (invalid.Count > 0)
                {
                    text.Append(Strings.InvalidNumbers).Append(' ').Append(string.Join(", ", invalid.ToArray()));
                }
                return text.ToString();
            }

            public override string ToString()
            {
                return ToString(CultureInfo.CurrentCulture);
            }
        }
    }
}
