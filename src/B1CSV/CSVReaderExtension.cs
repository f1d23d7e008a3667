using System.Collections.Generic;

namespace B1CSV
{
    public static class CSVReaderExtension
    {
        /// <summary>
        /// Reads a single line from a string as a CSV record and
        /// parses the string into a List of objects.
        /// </summary>
        /// <param name="input">The string containing the CSV formatted line.</param>
        /// <returns>A List of objects containing the parsed elements.</returns>
        public static List<object> ReadCSVLine(this string input)
        {
            using (CSVReader reader = new CSVReader(input))
            {
                // Only the first record of the input is parsed; any text after it is ignored. The
                // reader is disposed before the row is returned.
                return reader.ReadRow();
            }
        }

    }
}
