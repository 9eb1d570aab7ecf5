/*
 * Provides the shared plumbing of the framework: a string-valued row type, lookups against the
 * configured StreamContext, tracing and per-screen configuration readers. ZZGeneral.Rows turns a
 * query's DataTable into VContexts rows with invariant-culture strings, and Row takes the first of
 * them or an empty VContexts. The configuration classes (sessions, captions, settings, defaults,
 * custom fields and field dependencies) each read their table through these two methods and keep
 * the result for the caller. VContexts.Encode and Decode let a whole row travel as one URL-encoded
 * string, which the UI uses for its panel state.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;
using System.Web;
using Dot.StreamObject;

namespace Ixlelin.Framework
{
	public class LogisticException : Exception
	{
		public LogisticException(string name, string logistic) : this(name, logistic, "") { }

		/// <summary>
		/// The message joins the parts as "name: logistic refx", so ("Q1", "QueryNotFd") gives "Q1:
		/// QueryNotFd " with a trailing space.
		/// </summary>
		public LogisticException(string name, string logistic, string refx) : base(name + ": " + logistic + " " + refx)
		{
			Name = name;
			Logistic = logistic;
			Refx = refx;
		}

		public string Name { get; private set; }
		public string Logistic { get; private set; }
		public string Refx { get; private set; }
	}

	// A row of named values; an absent name reads as "".
	public class VContexts
	{
		internal Dictionary<string, string> Values = new Dictionary<string, string>();

		public string this[string name]
		{
			get { return getValue(name); }
			// Null is stored as "", so a read never returns null, whether the name is absent or
			// was set to null.
			set { Values[name] = value ?? ""; }
		}

		/// <summary>
		/// Counts names, not non-empty values; an empty VContexts from ZZGeneral.Row means no row
		/// matched.
		/// </summary>
		public int Count { get { return Values.Count; } }

		public string getValue(string name)
		{
			string value;
			return Values.TryGetValue(name, out value) ? value : "";
		}

		public int getInteger(string name)
		{
			int value;
			// A failed parse leaves 0, so "", "abc" and an absent name all read as 0.
			int.TryParse(getValue(name), out value);
			return value;
		}

		public bool getBoolean(string name)
		{
			string value = getValue(name).ToUpperInvariant();
			// Case-insensitive, so "yes", "True" and "1" are true and anything else, including "",
			// is false.
			return value == "YES" || value == "TRUE" || value == "1";
		}

		internal string Encode()
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values)
				pairs.Add(HttpUtility.UrlEncode(pair.Key) + "=" + HttpUtility.UrlEncode(pair.Value));
			return string.Join("&", pairs);
		}

		internal static VContexts Decode(string text)
		{
			VContexts row = new VContexts();
			foreach (string pair in (text ?? "").Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// A pair without '=' gives an empty value, and a repeated key keeps its last
				// value.
				string[] parts = pair.Split('=');
				row[HttpUtility.UrlDecode(parts[0])] = parts.Length > 1 ? HttpUtility.UrlDecode(parts[1]) : "";
			}
			return row;
		}
	}

	public class XEventArgs
	{
		public string UDEF_CODE = "";
		public VContexts Data = new VContexts();
		public int Top;
		public string Events = "";
		public string STATUS_CODE = "";
		public string Sender = "";
	}

	public static class ZZGeneral
	{
		public static string DbName()
		{
			return ConfigurationManager.AppSettings["DbName"];
		}

		public static string XRequest(string name)
		{
			HttpContext context = HttpContext.Current;
			// Outside a web request, or for an absent field, the result is "".
			return context == null ? "" : context.Request[name] ?? "";
		}

		public static string Base64Encoder(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		internal static List<VContexts> Rows(StreamContext trans, string sql, params object[] values)
		{
			List<VContexts> rows = new List<VContexts>();
			DataTable table = trans.Query(sql, values);
			foreach (DataRow data in table.Rows)
			{
				VContexts row = new VContexts();
				foreach (DataColumn column in table.Columns)
					row[column.ColumnName] = Convert.ToString(data[column], System.Globalization.CultureInfo.InvariantCulture);
				rows.Add(row);
			}
			return rows;
		}

		internal static VContexts Row(StreamContext trans, string sql, params object[] values)
		{
			List<VContexts> rows = Rows(trans, sql, values);
			// Only the first row is kept; no rows give an empty VContexts, never null.
			return rows.Count > 0 ? rows[0] : new VContexts();
		}
	}

	public static class ZZTrace
	{
		public static bool IXLELIN_DEBUG_LOG;

		public static void Debug(string file, string text)
		{
			// Debug lines are written only while IXLELIN_DEBUG_LOG is true; Error lines are always
			// written to standard error.
			if (IXLELIN_DEBUG_LOG)
				Console.Error.WriteLine(file + " DEBUG " + text);
		}

		public static void Error(string file, string text)
		{
			Console.Error.WriteLine(file + " ERROR " + text);
		}

		public static void Error(string file, Exception exception)
		{
			Error(file, exception.ToString());
		}
	}

	// The signed-in sessions, by live block; signing in itself is outside this program.
	public class XLiveManagement
	{
		private static XLiveManagement _Instance = new XLiveManagement();

		public static XLiveManagement getInstance() { return _Instance; }

		public string DbName { get; set; }

		public VContexts this[string liveBlock]
		{
			// Each read builds a new StreamContext on DbName rather than using a caller's
			// transaction.
			get { return Session(new StreamContext(DbName), liveBlock); }
		}

		internal static VContexts Session(StreamContext trans, string liveBlock)
		{
			// An unknown live block yields an empty row, so LOGON_ID and LOGON_LANG read as "".
			return ZZGeneral.Row(trans, "SELECT LOGON_ID, LOGON_LANG FROM ZZLIVETM WHERE LIVE_BLOCK = @p0", liveBlock);
		}
	}

	public class ZZCaptions
	{
		private Dictionary<string, string> _Captions = new Dictionary<string, string>();

		public string DbName { get; set; }

		public void LoadCaption()
		{
			// Keys are "uid|label"; a later row with the same pair overwrites an earlier one.
			foreach (VContexts row in ZZGeneral.Rows(new StreamContext(DbName), "SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTTM"))
				_Captions[row["UID_CODE"] + "|" + row["LABEL_ID"]] = row["CAPTION"];
		}

		public string Caption(string uid, string label)
		{
			string caption;
			// An unknown pair falls back to the label itself, so a missing caption still shows
			// text.
			return _Captions.TryGetValue(uid + "|" + label, out caption) ? caption : label;
		}
	}

	public class ZZSetting
	{
		public string ZZLOGON_ID { get; set; }
		public StreamContext Trans { get; set; }

		public bool getBoolean(string code, string defaultValue)
		{
			VContexts row = ZZGeneral.Row(Trans, "SELECT SETTING_VALUE FROM ZZSETTTM WHERE SETTING_CODE = @p0", code);
			// Only "YES" in any case is true here, unlike VContexts.getBoolean, which also accepts
			// TRUE and 1; defaultValue is used only when no setting row exists.
			return (row.Count > 0 ? row["SETTING_VALUE"] : defaultValue).ToUpperInvariant() == "YES";
		}
	}

	// The screen's configured default of a column, else the current value.
	public class ZZDefault
	{
		public string UID_CODE { get; set; }
		public string ZZLiveBlock { get; set; }
		public string ZZLOGON_ID { get; set; }
		public StreamContext Trans { get; set; }

		public string getDefault(string column, string current)
		{
			VContexts row = Default(column);
			// A row found with an empty DEFAULT_VALUE returns "", not the current value.
			return row.Count > 0 ? row["DEFAULT_VALUE"] : current;
		}

		public bool getDefault(string column, bool current)
		{
			VContexts row = Default(column);
			return row.Count > 0 ? row.getBoolean("DEFAULT_VALUE") : current;
		}

		private VContexts Default(string column)
		{
			return ZZGeneral.Row(Trans, "SELECT DEFAULT_VALUE FROM ZZDEFATM WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, column);
		}
	}

	// The screen's custom fields.
	public class ZZCDF
	{
		public string UID_CODE { get; set; }
		public StreamContext Trans { get; set; }
		public List<VContexts> ZZCDFS { get; private set; }

		public void Process()
		{
			ZZCDFS = ZZGeneral.Rows(Trans, "SELECT * FROM ZZCDFTM WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
		}
	}

	// The screen's per-field STATUS_CODE overrides, by control name.
	public class XDepend
	{
		public string UID_CODE { get; set; }
		public StreamContext Trans { get; set; }
		public VContexts Depends { get; private set; }

		public void Process()
		{
			Depends = new VContexts();
			foreach (VContexts row in ZZGeneral.Rows(Trans, "SELECT FIELD_NAME, STATUS_CODE FROM ZZDEPNTM WHERE UID_CODE = @p0", UID_CODE))
				Depends[row["FIELD_NAME"]] = row["STATUS_CODE"];
		}
	}

	public class XOption
	{
		public string UID_CODE { get; set; }
		public StreamContext Trans { get; set; }
	}
}
