using System.Globalization;

namespace ZenreVex.ParseAndProcess.Parsers
{
    // A cursor over one line of a hand history that reads it piece by piece.
    public class StringReader
    {
        private int position;

        public string Line { get; }

        public StringReader(string line)
        {
            Line = line;
        }

        public StringReader Skip(int count)
        {
            position += count;
            return this;
        }

        public StringReader SkipTo(int absoluteIndex)
        {
            position = absoluteIndex;
            return this;
        }

        // The character at the cursor; '\0' past the end.
        public char Current => position < Line.Length ? Line[position] : '\0';

        // The digits at the cursor; null when there are none.
        public int? ReadInt()
        {
            int start = position;
            while (position < Line.Length && char.IsDigit(Line[position]))
                position++;
            return position > start ? int.Parse(Line.Substring(start, position - start), CultureInfo.InvariantCulture) : (int?)null;
        }

        // Like ReadInt; without moveCursor the cursor stays where it was.
        public int? ReadIntFromCurrent(bool moveCursor)
        {
            int start = position;
            int? value = ReadInt();
            if (!moveCursor)
                position = start;
            return value;
        }

        // The text from the cursor up to the absolute index, which the cursor then stands at.
        public string ReadUntil(int absoluteIndex)
        {
            string text = Line.Substring(position, absoluteIndex - position);
            position = absoluteIndex;
            return text;
        }

        // The first number from the cursor on, after any currency sign, with thousands commas
        // left out: "$1,250.50" gives 1250.5. Null when no number follows.
        public double? ReadDouble()
        {
            while (position < Line.Length && !char.IsDigit(Line[position]))
                position++;
            int start = position;
            while (position < Line.Length && (char.IsDigit(Line[position]) || Line[position] == '.' || Line[position] == ','))
                position++;
            string number = Line.Substring(start, position - start).Replace(",", string.Empty);
            return number.Length > 0 ? double.Parse(number, CultureInfo.InvariantCulture) : (double?)null;
        }
    }
}
