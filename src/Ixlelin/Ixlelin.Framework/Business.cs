/*
 * Carries the rules that screens apply through a caller's StreamContext: screen rights, per-table
 * data rights, document numbering, status checks, key-column detection and query building.
 * ZZSQLStatement reads a stored query definition into a ZZQLite and adds the same data-right terms
 * that ZZDataPermission puts into a Condition. ZZQLite collects WHERE terms until Make joins them
 * into one SQL string, and Wxf holds the rows that WebCellsPanel reads back. Every lookup goes
 * through ZZGeneral.Row, whose empty VContexts (Count 0) means no row matched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
	public class BLogic
	{
		public StreamContext Trans { get; set; }
		public string ZZLiveBlock { get; set; }
		public string ZZLOGON_ID { get; set; }
	}

	// Screen rights: a user holds a right on a screen when ZZRIGHTM has the row.
	public class ZZDocsPermission
	{
		public string ZZLiveBlock { get; set; }
		public StreamContext Trans { get; set; }

		/// <summary>
		/// True only when at least one ZZRIGHTM row matches all three values; an empty result from
		/// ZZGeneral.Row has Count 0.
		/// </summary>
		public bool AccessRight(string uid, string logonId, string right)
		{
			return ZZGeneral.Row(Trans, "SELECT 1 AS X FROM ZZRIGHTM WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2", uid, logonId, right).Count > 0;
		}
	}

	// Data rights: a user's row for a table limits the rows to its security right and its non-empty security codes.
	public class ZZDataPermission
	{
		public string TABLE_NAME { get; set; }
		public string ZZLOGON_ID { get; set; }
		public string ZZLiveBlock { get; set; }
		public StreamContext Trans { get; set; }
		/// <summary>
		/// Empty until DataAccessRight runs, and also empty when the user has no ZZDATATM row for
		/// TABLE_NAME.
		/// </summary>
		public VContexts ACCESS_AUTH { get; private set; }

		public void DataAccessRight()
		{
			ACCESS_AUTH = Auth(Trans, ZZLOGON_ID, TABLE_NAME);
		}

		/// <summary>
		/// Reading, updating and deleting are all limited by the same terms.
		/// </summary>
		public void AccessCondition(Condition condition) { Restrict(condition); }
		public void UpdateCondition(Condition condition) { Restrict(condition); }
		public void DeleteCondition(Condition condition) { Restrict(condition); }

		private void Restrict(Condition condition)
		{
			foreach (Tuple<string, string, object> term in Restrictions(Trans, ZZLOGON_ID, TABLE_NAME))
			{
				// Only the right term uses "<"; each code term becomes an equality on the
				// condition.
				if (term.Item2 == "<")
					condition.LessThan(term.Item1, term.Item3);
				else
					condition.Equals(term.Item1, term.Item3);
			}
		}

		private static VContexts Auth(StreamContext trans, string logonId, string table)
		{
			return ZZGeneral.Row(trans, "SELECT * FROM ZZDATATM WHERE LOGON_ID = @p0 AND TABLE_NAME = @p1", logonId, table);
		}

		// (column, operator, value) terms; none when the user has no row for the table.
		internal static List<Tuple<string, string, object>> Restrictions(StreamContext trans, string logonId, string table)
		{
			List<Tuple<string, string, object>> terms = new List<Tuple<string, string, object>>();
			VContexts auth = Auth(trans, logonId, table);
			if (auth.Count == 0)
				return terms;
			// Adding 1 turns "at most SECURITY_RIGHT" into a strict "<". A right of 2 gives
			// ZSECURITY_RIGHT < 3; a blank or unparsable right reads as 0 and gives "< 1".
			terms.Add(Tuple.Create("ZSECURITY_RIGHT", "<", (object)(auth.getInteger("SECURITY_RIGHT") + 1)));
			for (int i = 1; i <= 6; i++)
			{
				// Only non-empty codes restrict: with SECURITY_CODE2 = "A" and the rest empty, the
				// single code term is ZSECURITY_CODE2 = "A".
				if (auth["SECURITY_CODE" + i] != "")
					terms.Add(Tuple.Create("ZSECURITY_CODE" + i, "=", (object)auth["SECURITY_CODE" + i]));
			}
			return terms;
		}
	}

	// The next document number per (ODTP_CODE, ODTP_CLASS_CODE), counted in the caller's transaction: the number carries
	// only the type, so all companies draw from one series.
	public class ZZHDKeyLib
	{
		private const int ORD_NO_LENGTH = 12;

		public StreamContext Trans { get; set; }
		public string COMP_CODE { get; set; }
		public string ODTP_CODE { get; set; }
		public string ODTP_CLASS_CODE { get; set; }
		public string ORD_NO { get; private set; }

		public void Process()
		{
			const string KEY = " WHERE ODTP_CODE = @p0 AND ODTP_CLASS_CODE = @p1";
			// The counter is raised first and the row is inserted at 1 only when the UPDATE
			// changed no rows, so the first number of a new pair is 1 and the read below sees the
			// value this call wrote in the same transaction.
			if (Trans.Execute("UPDATE ZZKEYSTM SET LAST_NO = LAST_NO + 1" + KEY, ODTP_CODE, ODTP_CLASS_CODE) == 0)
				Trans.Execute("INSERT INTO ZZKEYSTM (ODTP_CODE, ODTP_CLASS_CODE, LAST_NO) VALUES (@p0, @p1, 1)", ODTP_CODE, ODTP_CLASS_CODE);
			int last = ZZGeneral.Row(Trans, "SELECT LAST_NO FROM ZZKEYSTM" + KEY, ODTP_CODE, ODTP_CLASS_CODE).getInteger("LAST_NO");
			// The number is zero-padded to a total width of 12: ODTP_CODE "PO" with LAST_NO 57
			// gives "PO0000000057". A longer number is not cut, and an ODTP_CODE longer than 12
			// makes PadLeft throw ArgumentOutOfRangeException.
			ORD_NO = ODTP_CODE + last.ToString(CultureInfo.InvariantCulture).PadLeft(ORD_NO_LENGTH - ODTP_CODE.Length, '0');
		}
	}

	// Status rules: an action is allowed in a status of a group when ZZSTATTM has the row.
	public class ZZStatusCheck
	{
		public StreamContext Trans { get; set; }
		public string Caption { get; private set; }

		public bool Validate(string group, string status, string action)
		{
			bool allowed = ZZGeneral.Row(Trans, "SELECT 1 AS X FROM ZZSTATTM WHERE GROUP_CODE = @p0 AND STATUS_CODE = @p1 AND ACTION_CODE = @p2", group, status, action).Count > 0;
			// Caption is cleared when allowed, so it only ever holds the message of the latest
			// refused check, e.g. "CLOSED does not allow UPDATE".
			Caption = allowed ? "" : status + " does not allow " + action;
			return allowed;
		}
	}

	public class ZZCOLUMN
	{
		public StreamContext Trans { get; set; }
		public bool PK_COLUMN_BIT { get; private set; }

		public void getDefault(string table, string column)
		{
			PK_COLUMN_BIT = ZZGeneral.Row(Trans, "SELECT pk FROM pragma_table_info(@p0) WHERE name = @p1", table, column).getInteger("pk") > 0;
		}
	}

	// Makes a ZZQLite from the stored query definition of a code, limited to the data rights of the live block's user.
	public class ZZSQLStatement
	{
		public StreamContext Trans { get; set; }
		public string UID_CODE { get; set; }
		public string ZZLiveBlock { get; set; }
		public int Restrict { get; set; }
		public ZZQLite oZZQLite { get; private set; }

		/// <summary>
		/// Throws LogisticException "QueryNotFd" when the code has no definition; otherwise the
		/// ZZQLite is built with Restrict as its row limit and then gets one quoted WHERE term per
		/// data-right term of the session's user.
		/// </summary>
		public void Process(string code)
		{
			VContexts definition = ZZGeneral.Row(Trans, "SELECT TABLE_NAME, COLUMN_LIST FROM ZZUSQLTM WHERE USQL_CODE = @p0", code);
			if (definition.Count == 0)
				throw new LogisticException(code, "QueryNotFd");
			oZZQLite = new ZZQLite(definition["TABLE_NAME"], definition["COLUMN_LIST"], Restrict);
			// A null live block is looked up as ""; a block with no session gives LOGON_ID "", and
			// the rights are then read for that logon id.
			string logonId = XLiveManagement.Session(Trans, ZZLiveBlock ?? "")["LOGON_ID"];
			foreach (Tuple<string, string, object> term in ZZDataPermission.Restrictions(Trans, logonId, definition["TABLE_NAME"]))
				oZZQLite.AddWhere(term.Item1 + " " + term.Item2 + " " + ZZQLite.Quote(term.Item3));
		}
	}

	public class ZZQLite
	{
		private string _Table;
		private int _Restrict;
		private List<string> _Where = new List<string>();

		/// <summary>
		/// The table name must pass Column or the constructor throws "NotColumn"; empty entries of
		/// the ';' list are dropped and each column's Name equals its column name.
		/// </summary>
		internal ZZQLite(string table, string columns, int restrict)
		{
			_Table = Column(table);
			_Restrict = restrict;
			AttributeMappings = new List<AttributeMapping>();
			foreach (string column in columns.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				AttributeMappings.Add(new AttributeMapping { TableName = table, ColumnName = column, Name = column });
		}

		public List<AttributeMapping> AttributeMappings { get; private set; }
		public string SQLStatement { get; private set; }

		// kind "": the one column contains data; "ZZLOOKUP_ANY_COLUMN": any column of the ';' list does.
		public void AddXWhereClause(string kind, string columns, string data)
		{
			if (Util.Util.IsNullOrEmpty(data) || Util.Util.IsNullOrEmpty(columns))
				return;
			List<string> terms = new List<string>();
			// Any kind other than "ZZLOOKUP_ANY_COLUMN" treats the whole string as one column.
			// With that kind, columns "A;B" and data "x" give "(A LIKE '%x%' OR B LIKE '%x%')".
			foreach (string column in kind == "ZZLOOKUP_ANY_COLUMN" ? columns.Split(';') : new string[] { columns })
			{
				// Skips empty entries such as those left by "A;;B"; each kept column must still
				// pass Column, or the call throws.
				if (column != "")
					terms.Add(Column(column) + " LIKE " + Quote("%" + data + "%"));
			}
			if (terms.Count > 0)
				AddWhere("(" + string.Join(" OR ", terms) + ")");
		}

		public void Make()
		{
			// Builds the statement from the terms collected so far, so every AddWhere and
			// AddXWhereClause must come before it. Table T, columns "A;B", restrict 50 and one
			// term give "SELECT T.A AS A, T.B AS B FROM T WHERE term ORDER BY 1 LIMIT 50"; a
			// restrict of 0 or less adds no LIMIT.
			List<string> columns = AttributeMappings.ConvertAll(mapping => _Table + "." + Column(mapping.ColumnName) + " AS " + mapping.Name);
			SQLStatement = "SELECT " + string.Join(", ", columns) + " FROM " + _Table
				+ (_Where.Count > 0 ? " WHERE " + string.Join(" AND ", _Where) : "")
				+ " ORDER BY 1" + (_Restrict > 0 ? " LIMIT " + _Restrict : "");
		}

		internal void AddWhere(string term) { _Where.Add(term); }

		internal static string Quote(object value)
		{
			// Ints go in bare; anything else is single-quoted with inner quotes doubled, so it's
			// becomes 'it''s'.
			if (value is int)
				return ((int)value).ToString(CultureInfo.InvariantCulture);
			return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
		}

		private static string Column(string column)
		{
			// Accepts one identifier or one dotted pair such as "T.A"; anything else, including
			// spaces or brackets, throws "NotColumn".
			if (!Regex.IsMatch(column, @"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?$"))
				throw new LogisticException(column, "NotColumn");
			return column;
		}
	}

	// A small table of declared columns and rows, each row with its PK_DATA.
	public class Wxf
	{
		private VContexts _Row;

		public Wxf()
		{
			Columns = new List<string>();
			Rows = new List<VContexts>();
		}

		public List<string> Columns { get; private set; }
		public List<VContexts> Rows { get; private set; }

		/// <summary>
		/// Calls go in this order: XDeclareStart clears, XDeclare adds each column, then per row
		/// AddNew, the indexer and PK_DATA fill it, and Update appends it.
		/// </summary>
		public void XDeclareStart()
		{
			Columns.Clear();
			Rows.Clear();
		}

		public void XDeclare(AttributeMapping mapping) { Columns.Add(mapping.Name); }

		public void XDeclareFinal() { }

		public void AddNew() { _Row = new VContexts(); }

		public object this[string name]
		{
			// Values are stored as invariant-culture strings; a null or DBNull value is stored as
			// "".
			set { _Row[name] = Convert.ToString(value, CultureInfo.InvariantCulture); }
		}

		public string PK_DATA
		{
			set { _Row["PK_DATA"] = value; }
		}

		/// <summary>
		/// Appends the current row object itself, so AddNew must make a fresh one before the next
		/// row is filled.
		/// </summary>
		public void Update() { Rows.Add(_Row); }
	}
}
