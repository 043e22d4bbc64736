/*
 * Parses an int and returns the given default for null, blank, non-numeric or out-of-range text.
 */
namespace DM2WebLib.Utils
{
    public class ConversionUtil
    {
        public static int ParseInt(string value, int defaultValue)
        {
            int returnValue;
            if (string.IsNullOrWhiteSpace(value) || !int.TryParse(value, out returnValue))
            {
                returnValue = defaultValue;
            }

            return returnValue;
        }

    }
}
