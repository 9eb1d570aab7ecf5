// Replacement for Dot.StreamObject (an outside library that can't be had): entities and their column mapping.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Dot.StreamObject
{
	[AttributeUsage(AttributeTargets.Property)]
	public class AttributeMapping : Attribute
	{
		public string TableName { get; set; }
		public string ColumnName { get; set; }
		public string Name { get; set; }
	}

	public class EntityObject
	{
		public bool Verified { get; set; }

		internal static List<KeyValuePair<PropertyInfo, AttributeMapping>> Mappings(Type type)
		{
			List<KeyValuePair<PropertyInfo, AttributeMapping>> result = new List<KeyValuePair<PropertyInfo, AttributeMapping>>();
			foreach (PropertyInfo property in type.GetProperties())
			{
				AttributeMapping mapping = (AttributeMapping)Attribute.GetCustomAttribute(property, typeof(AttributeMapping));
				if (mapping != null)
					result.Add(new KeyValuePair<PropertyInfo, AttributeMapping>(property, mapping));
			}
			if (result.Count == 0)
				throw new InvalidOperationException(type.Name + " maps no column");
			return result;
		}
	}
}
