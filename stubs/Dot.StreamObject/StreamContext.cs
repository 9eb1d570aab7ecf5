// Replacement for Dot.StreamObject (an outside library that can't be had): a unit of work over SQLite.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
	public class StreamContext
	{
		private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
		private string _ConnectionString;
		private SqliteConnection _Connection;
		private SqliteTransaction _Transaction;

		public StreamContext(string DbName)
		{
			_ConnectionString = ConfigurationManager.ConnectionStrings[DbName].ConnectionString;
		}

		// When true, the work runs in one transaction until Commit, RollBack or Close.
		public bool Writeable { get; set; }

		public void Commit()
		{
			if (_Transaction != null)
				_Transaction.Commit();
			Close();
		}

		public void RollBack()
		{
			if (_Transaction != null)
				_Transaction.Rollback();
			Close();
		}

		public void Close()
		{
			if (_Transaction != null)
				_Transaction.Dispose();
			if (_Connection != null)
				_Connection.Dispose();
			_Transaction = null;
			_Connection = null;
		}

		public DataTable Query(string sql, params object[] values)
		{
			return Run(command =>
			{
				DataTable table = new DataTable();
				using (IDataReader reader = command.ExecuteReader())
				{
					for (int i = 0; i < reader.FieldCount; i++)
						table.Columns.Add(reader.GetName(i), typeof(object));
					while (reader.Read())
					{
						object[] row = new object[reader.FieldCount];
						reader.GetValues(row);
						table.Rows.Add(row);
					}
				}
				return table;
			}, sql, values);
		}

		public int Execute(string sql, params object[] values)
		{
			return Run(command => command.ExecuteNonQuery(), sql, values);
		}

		public EntityObject RetrieveEntity(EntityObject entity)
		{
			List<object> values = new List<object>();
			DataTable rows = Query("SELECT * FROM " + TableOf(entity.GetType()) + " WHERE " + KeyClause(entity, values), values.ToArray());
			if (rows.Rows.Count > 0)
				Fill(entity, rows.Rows[0]);
			return entity;
		}

		public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
		{
			List<EntityObject> found = Select(criteria, 1);
			return found.Count > 0 ? found[0] : null;
		}

		public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
		{
			return RetrieveEntitys(criteria).ConvertAll(entity => (T)entity);
		}

		public List<EntityObject> RetrieveEntitys(CriteriaRetrieve criteria)
		{
			return Select(criteria, criteria.Top);
		}

		private List<EntityObject> Select(CriteriaRetrieve criteria, int top)
		{
			List<object> values = new List<object>();
			string where = criteria.Root.Sql(values);
			string sql = "SELECT * FROM " + TableOf(criteria.EntityType)
				+ (where != "" ? " WHERE " + where : "")
				+ (criteria.Orders.Count > 0 ? " ORDER BY " + string.Join(", ", criteria.Orders) : "")
				+ (top > 0 ? " LIMIT " + top : "");
			List<EntityObject> result = new List<EntityObject>();
			foreach (DataRow row in Query(sql, values.ToArray()).Rows)
			{
				EntityObject entity = (EntityObject)Activator.CreateInstance(criteria.EntityType);
				Fill(entity, row);
				result.Add(entity);
			}
			return result;
		}

		// Updates a Verified entity by its key, else inserts it.
		public void SaveChanges(EntityObject entity)
		{
			string table = TableOf(entity.GetType());
			List<string> columns = new List<string>();
			List<string> marks = new List<string>();
			List<string> sets = new List<string>();
			List<object> values = new List<object>();
			foreach (KeyValuePair<PropertyInfo, AttributeMapping> pair in EntityObject.Mappings(entity.GetType()))
			{
				columns.Add(pair.Value.ColumnName);
				marks.Add("@p" + values.Count);
				sets.Add(pair.Value.ColumnName + " = @p" + values.Count);
				values.Add(pair.Key.GetValue(entity, null));
			}
			if (entity.Verified)
			{
				Execute("UPDATE " + table + " SET " + string.Join(", ", sets) + " WHERE " + KeyClause(entity, values), values.ToArray());
			}
			else
			{
				Execute("INSERT INTO " + table + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", marks) + ")", values.ToArray());
				entity.Verified = true;
			}
		}

		public void DeleteEntity(EntityObject entity)
		{
			List<object> values = new List<object>();
			Execute("DELETE FROM " + TableOf(entity.GetType()) + " WHERE " + KeyClause(entity, values), values.ToArray());
		}

		private T Run<T>(Func<SqliteCommand, T> work, string sql, object[] values)
		{
			if (_Connection == null)
			{
				_Connection = new SqliteConnection(_ConnectionString);
				_Connection.Open();
				if (Writeable)
					_Transaction = _Connection.BeginTransaction();
			}
			try
			{
				using (SqliteCommand command = new SqliteCommand(sql, _Connection, _Transaction))
				{
					for (int i = 0; i < values.Length; i++)
						command.Parameters.AddWithValue("@p" + i, ToDb(values[i]));
					return work(command);
				}
			}
			finally
			{
				if (!Writeable)
					Close();
			}
		}

		private static string TableOf(Type type)
		{
			return Condition.Column(EntityObject.Mappings(type)[0].Value.TableName);
		}

		// "KEY1 = @pN AND ..." over the table's own primary key, its values appended to values.
		private string KeyClause(EntityObject entity, List<object> values)
		{
			string table = TableOf(entity.GetType());
			List<KeyValuePair<PropertyInfo, AttributeMapping>> mappings = EntityObject.Mappings(entity.GetType());
			List<string> terms = new List<string>();
			foreach (DataRow column in Query("PRAGMA table_info(" + table + ")").Rows)
			{
				if (Convert.ToInt32(column["pk"]) == 0)
					continue;
				PropertyInfo property = mappings.Find(pair => pair.Value.ColumnName == (string)column["name"]).Key;
				terms.Add((string)column["name"] + " = @p" + values.Count);
				values.Add(property.GetValue(entity, null));
			}
			if (terms.Count == 0)
				throw new InvalidOperationException(table + " has no primary key");
			return string.Join(" AND ", terms);
		}

		private static void Fill(EntityObject entity, DataRow row)
		{
			foreach (KeyValuePair<PropertyInfo, AttributeMapping> pair in EntityObject.Mappings(entity.GetType()))
			{
				object value = row[pair.Value.ColumnName];
				Type type = pair.Key.PropertyType;
				if (value == DBNull.Value)
					value = type == typeof(string) ? "" : type == typeof(DateTime) ? DateTime.MinValue : Activator.CreateInstance(type);
				else if (type == typeof(DateTime) && value is string)
					value = DateTime.ParseExact((string)value, DATE_FORMAT, CultureInfo.InvariantCulture);
				else
					value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
				pair.Key.SetValue(entity, value, null);
			}
			entity.Verified = true;
		}

		private static object ToDb(object value)
		{
			if (value is DateTime)
				return (DateTime)value == DateTime.MinValue ? (object)DBNull.Value : ((DateTime)value).ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
			if (value is bool)
				return (bool)value ? 1 : 0;
			return value ?? DBNull.Value;
		}
	}
}
