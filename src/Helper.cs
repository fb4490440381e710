namespace ValvaTor
{
    public static class Helper
    {
        // The number in the text, or null when the text is empty or not a number.
        public static int? TryParseNullable(string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : (int?)null;
        }
    }
}
