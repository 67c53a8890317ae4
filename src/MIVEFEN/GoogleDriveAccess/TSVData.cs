using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
    /// <summary>
    /// TSV (Tab Separated Values) Reading Utility.
    ///
    /// Reads data in lines, matches columns with descriptor, ignores lines marked with #IGNORE
    /// and ignores lines after #EOF. Values in TSV lines are divided only by \t symbol.
    /// </summary>
    public class TSVData : IEnumerable<TSVData.Row>
    {
        private const int DefaultDescriptorRowNumber = 2;

        private List<Row> rows = new List<Row>();
        
        /// <summary>
        /// Get all rows defined in the file after descriptor row.
        /// </summary>
        public IEnumerator<Row> GetEnumerator()
        { return rows.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator()
        { return rows.GetEnumerator(); }

        public Row this[int rowIndex]
        {
            get
            {
                return rows[rowIndex];
            }
        }

        public int Count
        {
            get
            {
                return rows.Count;
            }
        }

        private void Add(Row rowDict)
        { rows.Add(rowDict); }
        
        /// <summary>
        /// Find Row with passed condition.
        /// </summary>
        public Row FindRow(Predicate<Row> predicate)
        {
            foreach (Row dataRow in rows)
            {
                if (predicate(dataRow))
                {
                    return dataRow;
                }
            }
            return null;
        }

        /// <summary>
        /// Read data from defined file and build TSVData.
        /// </summary>
        public static TSVData GetDataFromTSVFile(string filePath, int descriptorRowNumber = -1)
        {
            using (StreamReader reader = File.OpenText(filePath))
            {
                // get text from file and build TSVData
                return GetDataFromTSVText(reader.ReadToEnd(), descriptorRowNumber);
            }
        }
        private static string[] newlineChars = new string[] { "\r\n", "\n" };

        /// <summary>
        /// Build TSVData from passed text
        /// </summary>
        public static TSVData GetDataFromTSVText(string text, int descriptorRowNumber = -1)
        {
            int indexedDescriptorRowNumber = (descriptorRowNumber != -1) ? descriptorRowNumber : DefaultDescriptorRowNumber;

            TSVData tsvData = new TSVData();
            string[][] lines = GetMatrixFromTSVText(text);
            // file must contain data after the descriptor
            if (lines.Length > indexedDescriptorRowNumber)
            {
                // get descriptor from file
                string[] descriptor = lines[indexedDescriptorRowNumber - 1];

                // build TSVData from the rest of the file
                for (int rowIndex = indexedDescriptorRowNumber; rowIndex < lines.Length; rowIndex++)
                {
                    Row newRow = new Row();

                    string[] row = lines[rowIndex];

                    // deal with comments
                    if (row[0] == "#IGNORE")
                        continue;
                    // mark end of file for reading
                    if (row[0] == "#EOF")
                        break;  // EO File

                    // row represents values for different types, header(descriptor) contains type names
                    // match values with type names
                    for (int typeIndex = 0; typeIndex < descriptor.Length; typeIndex++)
                    {
                        // error check
                        string type = descriptor[typeIndex];
                        if (string.IsNullOrEmpty(type))
                            continue;
                        if (newRow.ContainsKey(type))
                            continue;

                        // add type and value to row
                        newRow.Add(type.Trim(), row[typeIndex]);
                    }
                    tsvData.Add(newRow);
                }
            }
            return tsvData;
        }

        /// <summary>
        /// Get all rows in a file.
        /// </summary>
        public static string[][] GetMatrixFromTSVFile(string filePath)
        {
            using (StreamReader reader = File.OpenText(filePath))
            {
                // get text and split it to lines
                return GetMatrixFromTSVText(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Get all rows in passed text
        /// </summary>
        public static string[][] GetMatrixFromTSVText(string text)
        {
            // lines may hold fewer values than the first one: the missing ones are empty; a newline at the end ends the last line
            string[] lines = text.TrimEnd('\r', '\n').Split(newlineChars, StringSplitOptions.None);
            string[][] matrix = new string[lines.Length][];
            // get the first one from the matrix and initialize all other
            if (lines.Length > 0)
            {
                int firstLineSize = lines[0].Split('\t').Length;
                for (int i = 0; i < matrix.Length; i++)
                {
                    matrix[i] = new string[firstLineSize];
                }
                // divide lines by values
                for (int lineIndex = 0; lineIndex < matrix.Length; lineIndex++)
                {
                    string[] lineSplitByTabulation = lines[lineIndex].Split('\t');
                    for (int chunkIndex = 0; chunkIndex < firstLineSize; chunkIndex++)
                    {
                        matrix[lineIndex][chunkIndex] = chunkIndex < lineSplitByTabulation.Length ? lineSplitByTabulation[chunkIndex] : string.Empty;
                    }
                }
            }
            return matrix;
        }

        /// <summary>
        /// Standardized tag.
        /// </summary>
        private static string GetTag()
        { return "[TSVData] "; }

        /// <summary>
        /// Rows that are defined by descriptor in the TSV file.
        /// Divides key and value by pairs.
        /// </summary>
        public class Row : IEnumerable<KeyValuePair<string, string>>
        {
            private Dictionary<string, string> dict = new Dictionary<string, string>();
            
            /// <summary> 
            /// Get value associated with this key.
            /// </summary>
            public string this[string key]
            {
                get
                {
                    return dict[key];
                }
            }

            public bool ContainsKey(string key)
            { return dict.ContainsKey(key); }

            public bool TryGetValue(string key, out string val)
            {
                if (dict.ContainsKey(key))
                {
                    val = dict[key];
                    return true;
                }
                val = null;
                return false;
            }
            
            public void Add(string key, string value)
            { dict.Add(key, value); }

            /// <summary>
            /// How many pairs Row contains.
            /// </summary>
            public int Count
            {
                get
                {
                    return dict.Count;
                }
            }

            public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
            { return dict.GetEnumerator(); }

            IEnumerator IEnumerable.GetEnumerator()
            { return dict.GetEnumerator(); }

            /// <summary>
            /// Buils string containing descriptor element names.
            /// </summary>
            public string DebugKeysString()
            { return ToPrintableString(dict.Keys.ToList()); }

            /// <summary>
            /// Buils string containing raw data in row.
            /// </summary>
            public string DebugValsString()
            { return ToPrintableString(dict.Values.ToList()); }

            /// <summary>
            /// Buils multiline debug string.
            /// </summary>
            public string ToDebugString()
            {
                string r = "{";
                foreach (var pair in dict)
                {
                    r += "\n\t" + pair.Key + ": " + pair.Value;
                }
                r += "\n}";
                return r;
            }

            /// <summary>
            /// Build csv size string.
            /// </summary>
            /// <typeparam name="T">Any type</typeparam>
            /// <param name="list">List of element to combine</param>
            /// <returns>comma separated String built from a List</returns>
            public static string ToPrintableString<T>(List<T> list)
            {
                if (list.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append('[').Append(list[0]);
                    for (int i = 1; i < list.Count; i++)
                    {
                        sb.Append(',').Append(' ').Append(list[i]);
                    }
                    sb.Append(']');
                    return sb.ToString();
                }
                return "[]";
            }
        }
    }
}
