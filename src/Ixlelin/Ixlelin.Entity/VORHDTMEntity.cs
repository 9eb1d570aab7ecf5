/*
 * Holds one row of table VORHDTM as typed properties, each tagged with an AttributeMapping that
 * names VORHDTM and the column of the same name. Every backing field starts at a neutral value:
 * strings at "", the flag at false, dates at DateTime.MinValue and the right at 0. The six
 * ZSECURITY_CODE columns and ZSECURITY_RIGHT are the columns that ZZDataPermission.Restrictions
 * names in the terms it builds, so a user's data rights filter rows of this table by them.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
	public class VORHDTMEntity : EntityObject
	{
		/// <summary>
		/// Starts as "" rather than null, so string reads of a fresh entity need no null check.
		/// </summary>
		private String _VO_NO = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="VO_NO")]
		public String VO_NO
		{
			get { return _VO_NO;}
			set { _VO_NO = value;}
		}

		private String _ODTP_STATUS = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ODTP_STATUS")]
		public String ODTP_STATUS
		{
			get { return _ODTP_STATUS;}
			set { _ODTP_STATUS = value;}
		}

		private String _COMP_CODE = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="COMP_CODE")]
		public String COMP_CODE
		{
			get { return _COMP_CODE;}
			set { _COMP_CODE = value;}
		}

		private String _ODTP_CODE = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ODTP_CODE")]
		public String ODTP_CODE
		{
			get { return _ODTP_CODE;}
			set { _ODTP_CODE = value;}
		}

		/// <summary>
		/// False until set, so a new entity reads as not reversed.
		/// </summary>
		private bool _REVERSE_BIT = false;

		[AttributeMapping(TableName="VORHDTM", ColumnName="REVERSE_BIT")]
		public bool REVERSE_BIT
		{
			get { return _REVERSE_BIT;}
			set { _REVERSE_BIT = value;}
		}

		/// <summary>
		/// DateTime.MinValue marks a date that was never set; XConvert.ToDateTimeString renders
		/// that value as "".
		/// </summary>
		private DateTime _ZADD_DATE = DateTime.MinValue;

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZADD_DATE")]
		public DateTime ZADD_DATE
		{
			get { return _ZADD_DATE;}
			set { _ZADD_DATE = value;}
		}

		private String _ZADD_USER = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZADD_USER")]
		public String ZADD_USER
		{
			get { return _ZADD_USER;}
			set { _ZADD_USER = value;}
		}

		private DateTime _ZCHG_DATE = DateTime.MinValue;

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZCHG_DATE")]
		public DateTime ZCHG_DATE
		{
			get { return _ZCHG_DATE;}
			set { _ZCHG_DATE = value;}
		}

		private String _ZCHG_USER = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZCHG_USER")]
		public String ZCHG_USER
		{
			get { return _ZCHG_USER;}
			set { _ZCHG_USER = value;}
		}

		/// <summary>
		/// Compared with "=" against the user's SECURITY_CODE1 when that code is not empty; an
		/// empty user code adds no term for this column.
		/// </summary>
		private String _ZSECURITY_CODE1 = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZSECURITY_CODE1")]
		public String ZSECURITY_CODE1
		{
			get { return _ZSECURITY_CODE1;}
			set { _ZSECURITY_CODE1 = value;}
		}

		private String _ZSECURITY_CODE2 = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZSECURITY_CODE2")]
		public String ZSECURITY_CODE2
		{
			get { return _ZSECURITY_CODE2;}
			set { _ZSECURITY_CODE2 = value;}
		}

		private String _ZSECURITY_CODE3 = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZSECURITY_CODE3")]
		public String ZSECURITY_CODE3
		{
			get { return _ZSECURITY_CODE3;}
			set { _ZSECURITY_CODE3 = value;}
		}

		private String _ZSECURITY_CODE4 = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZSECURITY_CODE4")]
		public String ZSECURITY_CODE4
		{
			get { return _ZSECURITY_CODE4;}
			set { _ZSECURITY_CODE4 = value;}
		}

		private String _ZSECURITY_CODE5 = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZSECURITY_CODE5")]
		public String ZSECURITY_CODE5
		{
			get { return _ZSECURITY_CODE5;}
			set { _ZSECURITY_CODE5 = value;}
		}

		private String _ZSECURITY_CODE6 = "";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZSECURITY_CODE6")]
		public String ZSECURITY_CODE6
		{
			get { return _ZSECURITY_CODE6;}
			set { _ZSECURITY_CODE6 = value;}
		}

		/// <summary>
		/// Filtered as ZSECURITY_RIGHT &lt; SECURITY_RIGHT + 1; a user right of 3 gives "&lt; 4",
		/// so rows whose right is 0 to 3 pass.
		/// </summary>
		private int _ZSECURITY_RIGHT = 0;

		[AttributeMapping(TableName="VORHDTM", ColumnName="ZSECURITY_RIGHT")]
		public int ZSECURITY_RIGHT
		{
			get { return _ZSECURITY_RIGHT;}
			set { _ZSECURITY_RIGHT = value;}
		}
	}
}
