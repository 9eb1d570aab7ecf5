/*
 * Holds the ODTP_CODE column of a ZUODTPTM row, tagged by AttributeMapping with that table and
 * column.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
	public class ZUODTPTMEntity : EntityObject
	{
		private String _ODTP_CODE = "";

		[AttributeMapping(TableName="ZUODTPTM", ColumnName="ODTP_CODE")]
		public String ODTP_CODE
		{
			get { return _ODTP_CODE;}
			set { _ODTP_CODE = value;}
		}
	}
}
