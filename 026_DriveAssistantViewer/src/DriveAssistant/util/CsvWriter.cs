/*
 * Writes comma-separated text to a stream: a header row once, then records that must each have as
 * many fields as the header. Every row is escaped field by field, joined with commas and flushed
 * at once, so rows written before a later failure have already reached the underlying stream.
 */
using System;
using System.IO;
using System.Text;

namespace DriveAssistant.util
{
    public class CSVWriter
    {
        #region public members
        /// <summary>
        /// Creates or overwrites the file, encoded as UTF-16 with a byte order mark.
        /// </summary>
        public CSVWriter(String filename) : this(new StreamWriter(filename, false, Encoding.Unicode, 1024))
        {
        }

        public CSVWriter(StreamWriter inDestination)
        {
            destination = inDestination;
        }

        public void Close()
        {
            destination.Close();
        }

        public Boolean IsOpen
        {
            // StreamWriter reports a null BaseStream once it has been closed, so this turns false
            // after Close.
            get { return (destination.BaseStream != null); }
        }

        public Boolean HeadersWritten
        {
            get { return headersWritten; }
        }

        public int FieldCount
        {
            get { return fieldCount; }
        }

        public int RecordsWritten
        {
            get { return recordsWritten; }
        }
        #endregion


        #region private members
        /// <summary>
        /// Null becomes empty; a field with a comma, quote or newline is quoted with inner quotes
        /// doubled, so a"b becomes "a""b".
        /// </summary>
        private String escapeCellData(String cellData)
        {
            if (cellData == null)
                return "";
            // swap " for "" and enclose the string in double quotes
            if (cellData.Contains(",") || cellData.Contains("\"") || cellData.Contains("\n"))
                return String.Format("\"{0}\"", cellData.Replace("\"", "\"\""));
            else
                return cellData;
        }

        public void WriteHeader(String[] inHeaders)
        {
            if (headersWritten)
            {
                throw new InvalidOperationException(
                    "You cannot write the CSV headers more than once."
                    );
            }

            // Fixes the width that every later record must match.
            fieldCount = inHeaders.Length;

            String[] parsedData = new String[inHeaders.Length];
            for (int i = 0; i < inHeaders.Length; ++i)
            {
                parsedData[i] = escapeCellData(inHeaders[i]);
            }

            destination.WriteLine(String.Join(",", parsedData));
            destination.Flush();

            headersWritten = true;
        }

        public void WriteRecord(String[] data)
        {
            // FieldCount is zero until WriteHeader has run, so any non-empty record written first
            // throws here.
            if (data.Length != FieldCount)
            {
                throw new FormatException(
                    String.Format(
                    "Data does not have the expected number of fields. Expected: {0}, Actual: {1}",
                    FieldCount,
                    data.Length
                    )
                );
            }

            String[] parsedData = new String[data.Length];
            for (int i = 0; i < data.Length; ++i)
            {
                parsedData[i] = escapeCellData(data[i]);
            }

            destination.WriteLine(String.Join(",", parsedData));
            destination.Flush();

            ++recordsWritten;
        }
        #endregion


        #region private data
        private StreamWriter destination;
        private Boolean headersWritten;
        private int fieldCount;
        private int recordsWritten;
        #endregion
    }
}
