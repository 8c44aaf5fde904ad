/*
 * Writes comma-separated text one line at a time: a header row fixes the field count, and every
 * later record must match it. Each line is flushed straight away, so the file on disk is complete
 * up to the last written row even if Close is never reached.
 */
using System;
using System.Text;
using System.IO;

namespace DriveAssistant_2_0_1.util {
    public class CSVWriter {



        private StreamWriter destination;
        private bool headersWritten;
        private int fieldCount;
        private int recordsWritten;


        /// <summary>
        /// Opens the file for overwrite, not append, as UTF-16 with a 1024-character buffer.
        /// </summary>
        public CSVWriter(String filename)
            : this(new StreamWriter(filename, false, Encoding.Unicode, 1024)) {
        }

        public CSVWriter(StreamWriter inDestination) {
            this.destination = inDestination;
        }

        public void Close() {
            this.destination.Close();
        }


        public Boolean IsOpen {
            get {
                // A StreamWriter reports a null BaseStream once it has been closed, so this turns
                // false after Close.
                return this.destination.BaseStream != null;
            }
        }

        public Boolean HeadersWritten {
            get {
                return this.headersWritten;
            }
        }

        public int FieldCount {
            get {
                return this.fieldCount;
            }
        }

        public int RecordsWritten {
            get {
                return this.recordsWritten;
            }
        }



        /// <summary>
        /// Only a comma triggers quoting; the cell text itself is wrapped unchanged.
        /// </summary>
        private string escapeCellData(string cellData) {
            if (cellData.Contains(",")) {
                return string.Format("\"{0}\"", cellData);
            } else {
                return cellData;
            }

        }

        public void WriteHeader(string[] inHeaders) {
            if (this.headersWritten) {
                throw new InvalidOperationException("You cannot write the CSV headers more than once.");
            }

            // Until a header is written, fieldCount is 0, so WriteRecord accepts only empty
            // arrays.
            this.fieldCount = inHeaders.Length;

            var escapedHeaders = new string[inHeaders.Length];
            for (var i = 0; i < inHeaders.Length; i++) escapedHeaders[i] = this.escapeCellData(inHeaders[i]);

            this.destination.WriteLine(string.Join(",", escapedHeaders));
            destination.Flush();
            this.headersWritten = true;
        }

        public void WriteRecord(string[] data) {
            // A length mismatch throws before anything is written, so a rejected record leaves no
            // partial line.
            if (data.Length != this.FieldCount) {
                throw new FormatException(string.Format("Data does not have the expected number of fields. Expected: {0}, Actual: {1}", this.FieldCount, data.Length));
            }

            var escapedData = new string[data.Length];
            for (var i = 0; i < data.Length; i++) escapedData[i] = this.escapeCellData(data[i]);

            this.destination.WriteLine(string.Join(",", escapedData));
            destination.Flush();
            ++this.recordsWritten;
        }
    }
}
