// Replacement for Dot.StreamObject (an outside library that can't be had): criteria turned into parameterised SQL.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dot.StreamObject
{
	public class CriteriaRetrieve
	{
		internal Type EntityType;
		internal Condition Root = new Condition();
		internal List<string> Orders = new List<string>();

		public CriteriaRetrieve(Type type) { EntityType = type; }

		public int Top { get; set; }

		public Condition NewCondition() { return Root; }

		public void OrderBy(string column, bool asc)
		{
			Orders.Add(Condition.Column(column) + (asc ? " ASC" : " DESC"));
		}
	}

	public class Condition
	{
		private List<string> _Terms = new List<string>();
		private List<object> _Values = new List<object>();
		private List<Condition> _Subs = new List<Condition>();

		public void Equals(string column, object value) { Add(column, "=", value); }
		public void GreaterThan(string column, object value) { Add(column, ">", value); }
		public void LessThan(string column, object value) { Add(column, "<", value); }

		public void Expression(string column, string data)
		{
			if (column != "")
				Add(column, "LIKE", "%" + data + "%");
		}

		public Condition NewCondition()
		{
			Condition sub = new Condition();
			_Subs.Add(sub);
			return sub;
		}

		private void Add(string column, string op, object value)
		{
			_Terms.Add(Column(column) + " " + op + " @p{0}");
			_Values.Add(value);
		}

		internal static string Column(string column)
		{
			if (!Regex.IsMatch(column, @"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?$"))
				throw new ArgumentException("not a column: " + column);
			return column;
		}

		// The terms ANDed, and the sub-conditions that have terms as one OR group; "" when nothing applies.
		internal string Sql(List<object> values)
		{
			List<string> parts = new List<string>();
			for (int i = 0; i < _Terms.Count; i++)
			{
				parts.Add(string.Format(_Terms[i], values.Count));
				values.Add(_Values[i]);
			}
			List<string> group = new List<string>();
			foreach (Condition sub in _Subs)
			{
				string sql = sub.Sql(values);
				if (sql != "")
					group.Add("(" + sql + ")");
			}
			if (group.Count > 0)
				parts.Add("(" + string.Join(" OR ", group) + ")");
			return string.Join(" AND ", parts);
		}
	}
}
