using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace B1CSV
{
    /// <summary>
    /// Reads CSV records from a string, one record per ReadRow. Fields are separated by ',';
    /// a field in double quotes may hold commas, line breaks and doubled quotes ("" for ").
    /// Every field is returned as its text.
    /// </summary>
    public class CSVReader : IDisposable
    {
        private TextReader reader;

        public CSVReader(string input)
        {
            reader = new StringReader(input ?? string.Empty);
        }

        /// <summary>
        /// The next record's fields, or null when the input has no more records.
        /// </summary>
        public List<object> ReadRow()
        {
            if (reader == null || reader.Peek() < 0)
            {
                return null;
            }

            List<object> row = new List<object>();
            StringBuilder field = new StringBuilder();
            bool inQuotes = false;

            while (true)
            {
                int c = reader.Read();

                if (inQuotes)
                {
                    if (c < 0)
                    {
                        break;
                    }
                    if (c == '"')
                    {
                        if (reader.Peek() == '"')
                        {
                            reader.Read();
                            field.Append('"');
                        }
                        else
                        {
                            inQuotes = false;
                        }
                    }
                    else
                    {
                        field.Append((char)c);
                    }
                    continue;
                }

                if (c < 0 || c == '\n')
                {
                    break;
                }
                if (c == '\r')
                {
                    if (reader.Peek() == '\n')
                    {
                        reader.Read();
                    }
                    break;
                }
                if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Length = 0;
                }
                else if (c == '"' && field.Length == 0)
                {
                    inQuotes = true;
                }
                else
                {
                    field.Append((char)c);
                }
            }

            row.Add(field.ToString());
            return row;
        }

        public void Dispose()
        {
            if (reader != null)
            {
                reader.Dispose();
                reader = null;
            }
        }
    }
}
