using System;

namespace DM2WebLib
{
    /// <summary>
    /// Converts a report column's value on its way to the file: csvWriter.ProcessLine calls
    /// convert(converterInput, columnText) and writes the result's ToString().
    /// </summary>
    public class ValueConverter
    {
        public class ValueConverterInput
        {
            /// <summary>Takes converterInput and the column's text; returns the value to write.</summary>
            public Func<object, string, object> convert;

            /// <summary>Whatever the converter needs besides the text (a format, a time zone, a lookup).</summary>
            public object converterInput;
        }
    }
}
