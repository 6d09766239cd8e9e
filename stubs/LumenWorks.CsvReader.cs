// Plain stand-in for LumenWorks.Framework.IO.Csv.CsvReader (the LumenWorks CSV reader); the parsing
// is handed to CsvHelper with the LumenWorks defaults: ',' separator, '"' quotes escaped by doubling,
// '#' comment lines, empty lines skipped, unquoted values trimmed, ragged or malformed records throw.
using System;
using System.IO;
using System.Linq;
using CsvHelper;

namespace LumenWorks.Framework.IO.Csv
{
	public class CsvReader : IDisposable
	{
		private readonly CsvHelper.CsvReader reader;
		private readonly bool hasHeaders;

		public CsvReader(TextReader reader, bool hasHeaders)
		{
			this.hasHeaders = hasHeaders;
			this.reader = CsvHelper.CsvReader.Create(reader, new CsvReaderOptions {
				Separator = ',', Quote = '"', Mode = CsvMode.Rfc4180, HasHeader = hasHeaders, CommentPrefix = '#',
				SkipEmptyLines = true, TrimWhitespace = true, DetectSeparatorHint = false,
				MalformedData = CsvMalformedDataHandling.Throw, FieldCountMismatch = CsvFieldCountHandling.Throw,
				MissingField = CsvMissingFieldHandling.Throw,
			}, false);
		}

		/// <summary>Number of fields per record: the header's count, else the current record's.</summary>
		public int FieldCount => hasHeaders ? reader.Headers.Count : reader.FieldCount;

		public string[] GetFieldHeaders() => hasHeaders ? reader.Headers.ToArray() : new string[0];

		public bool ReadNextRecord() => reader.Read();

		public string this[int field] => reader.GetString(field) ?? string.Empty;

		public void Dispose() => reader.Dispose();
	}
}
