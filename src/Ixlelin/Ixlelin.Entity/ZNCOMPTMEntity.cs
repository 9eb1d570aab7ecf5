/*
 * Holds the COMP_CODE column of a ZNCOMPTM row, tagged by AttributeMapping with that table and
 * column.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
	public class ZNCOMPTMEntity : EntityObject
	{
		private String _COMP_CODE = "";

		[AttributeMapping(TableName="ZNCOMPTM", ColumnName="COMP_CODE")]
		public String COMP_CODE
		{
			get { return _COMP_CODE;}
			set { _COMP_CODE = value;}
		}
	}
}
