using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// One pair of a number and a text: input equal to Text stands for Number, and a value that
    /// matches Number (by NumberComparison) is shown as Text, or as the number, by ItemToShow.
    /// </summary>
    [Serializable]
    public class TextOrNumberReplacement
    {
        public TextOrNumberReplacement()
        {
            StringComparison = StringComparison.CurrentCultureIgnoreCase;
            NumberComparison = NumberComparison.Equal;
            ItemToShow = TextOrNumberReplacementItemToShow.Text;
        }

        public TextOrNumberReplacement(double number, string text)
            : this(number, text, StringComparison.CurrentCultureIgnoreCase, TextOrNumberReplacementItemToShow.Text)
        {
        }

        public TextOrNumberReplacement(double number, string text, StringComparison stringComparison, TextOrNumberReplacementItemToShow itemToShow)
            : this(number, text, stringComparison, NumberComparison.Equal, itemToShow)
        {
        }

        public TextOrNumberReplacement(double number, string text, StringComparison stringComparison, NumberComparison numberComparison, TextOrNumberReplacementItemToShow itemToShow)
        {
            Number = number;
            Text = text;
            StringComparison = stringComparison;
            NumberComparison = numberComparison;
            ItemToShow = itemToShow;
        }

        public double Number { get; set; }

        public string Text { get; set; }

        public StringComparison StringComparison { get; set; }

        public NumberComparison NumberComparison { get; set; }

        public TextOrNumberReplacementItemToShow ItemToShow { get; set; }

        /// <summary>
        /// True if the given text is this replacement's text.
        /// </summary>
        public bool MatchesText(string text)
        {
            return Text != null && text != null && string.Equals(text.Trim(), Text, StringComparison);
        }

        /// <summary>
        /// True if the given number is replaced by this replacement.
        /// </summary>
        public bool MatchesNumber(double number)
        {
            switch (NumberComparison)
            {
                case NumberComparison.EqualOrGreater: return number >= Number;
                case NumberComparison.EqualOrLess: return number <= Number;
                case NumberComparison.Greater: return number > Number;
                case NumberComparison.Less: return number < Number;
                default: return number == Number;
            }
        }
    }

    /// <summary>
    /// The replacements of a numeric input; ContentChanged is raised whenever the list changes.
    /// </summary>
    [Serializable]
    public class TextReplacementList : List<TextOrNumberReplacement>
    {
        [field: NonSerialized]
        public event EventHandler ContentChanged;

        public new void Add(TextOrNumberReplacement item)
        {
            base.Add(item);
            OnContentChanged();
        }

        public new void AddRange(IEnumerable<TextOrNumberReplacement> items)
        {
            base.AddRange(items);
            OnContentChanged();
        }

        public new bool Remove(TextOrNumberReplacement item)
        {
            var removed = base.Remove(item);
            OnContentChanged();
            return removed;
        }

        public new void Clear()
        {
            base.Clear();
            OnContentChanged();
        }

        private void OnContentChanged()
        {
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
