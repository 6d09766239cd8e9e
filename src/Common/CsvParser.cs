/*
 * Turns CSV text into a header array or into one dictionary per row, using the LumenWorks
 * CsvReader with the first row read as headers.
 */
using System.IO;
using System.Collections.Generic;
using LumenWorks.Framework.IO.Csv;

namespace FendaTo.Common {
	public static class CsvParser {

		public static string[] GetHeader(string sheet) {
			CsvReader csv = new CsvReader(new StringReader(sheet), true);
			return csv.GetFieldHeaders();
		}

		public static List<Dictionary<string,string>> ParseCsvToDictionary(string sheet) {

			List<Dictionary<string,string>> result = new List<Dictionary<string, string>>();

			using (CsvReader csv = new CsvReader(new StringReader(sheet), true)) {
				
				int fieldCount = csv.FieldCount;
				string[] headers = csv.GetFieldHeaders();
				
				while (csv.ReadNextRecord())
				{
					Dictionary<string,string> csv_fields = new Dictionary<string, string>();

					for (int i = 0; i < fieldCount; ++i) {
						// Maps header name to field; if two columns share a header, the later
						// column's value overwrites the earlier one.
						csv_fields[ headers[i] ] = csv[i];
					}

					result.Add(csv_fields);
				}
			}

			return result;
		}
	}
}
