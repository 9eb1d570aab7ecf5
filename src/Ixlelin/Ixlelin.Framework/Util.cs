/*
 * Supplies small helpers for the rest of the framework: text and value conversions, a reader for
 * the PK_DATA key format, and a forward-only cursor over a query result. Spliter reverses what
 * WebCellsPanel writes into PK_DATA, turning "Base64(COLUMN=value)|..." back into a lookup by
 * column. QueryRows must be opened before it is read, then moved with MoveNext until EOF.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Dot.StreamObject;

namespace Ixlelin.Framework.Util
{
	public static class Util
	{
		public static bool IsNullOrEmpty(string text)
		{
			return string.IsNullOrEmpty(text);
		}
	}

	public class XConvert
	{
		public string ZZLiveBlock { get; set; }
		public StreamContext Trans { get; set; }

		public string ToString(object value)
		{
			// A null value gives "" rather than null.
			return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
		}

		public bool ToBoolean(string text)
		{
			string value = (text ?? "").Trim().ToUpperInvariant();
			// Case-insensitive and trimmed; unlike VContexts.getBoolean it also accepts "ON".
			return value == "TRUE" || value == "YES" || value == "1" || value == "ON";
		}

		public string ToDateTimeString(DateTime value)
		{
			// DateTime.MinValue, the unset value of the entities, renders as "".
			return value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	// Reads the PK_DATA format: items joined by Separator, each (Base64 of) "COLUMN" Separatorb "value".
	public class Spliter
	{
		private string _Text;
		private Dictionary<string, string> _Items = new Dictionary<string, string>();

		public Spliter(string text) { _Text = text ?? ""; }

		public char Separator { get; set; }
		public char Separatorb { get; set; }
		public bool DecodeBase64 { get; set; }

		public void Split()
		{
			foreach (string part in _Text.Split(new char[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
			{
				// With DecodeBase64 on, each part is decoded first: "SUQ9Nw==" with '|' and '='
				// gives the name ID and the value "7".
				string item = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(part)) : part;
				int at = item.IndexOf(Separatorb);
				// at > 0 requires a non-empty name, so items without Separatorb or starting with
				// it are skipped; a repeated name keeps its last value.
				if (at > 0)
					_Items[item.Substring(0, at)] = item.Substring(at + 1);
			}
		}

		public string this[string name]
		{
			get { string value; return _Items.TryGetValue(name, out value) ? value : ""; }
		}
	}
}

namespace Ixlelin.Framework.Dao
{
	public class QueryRows
	{
		private StreamContext _Trans;
		private System.Data.DataTable _Table;
		private int _Index;

		public QueryRows(StreamContext trans) { _Trans = trans; }

		public string CommandText { get; set; }
		// Rows read at most; 0 reads all.
		public int Top { get; set; }

		/// <summary>
		/// Must run before EOF or the indexer are read; it loads the whole result at once and
		/// resets the cursor to the first row.
		/// </summary>
		public void Open()
		{
			_Table = _Trans.Query(CommandText);
			_Index = 0;
		}

		public bool EOF
		{
			// With Top 2 over 5 rows, EOF turns true after two MoveNext calls; Top 0 stops only at
			// the end of the rows.
			get { return _Index >= _Table.Rows.Count || (Top > 0 && _Index >= Top); }
		}

		public object this[int index]
		{
			get { return _Table.Rows[_Index][index]; }
		}

		public void MoveNext() { _Index++; }

		public void Close() { _Table = null; }
	}
}
