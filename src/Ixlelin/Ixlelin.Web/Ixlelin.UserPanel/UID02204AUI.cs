/*
 * Drives one record screen keyed by VO_NO. A view object (UID02204AV) carries request state, and a
 * model object (UID02204AM) does the data work. OnInit copies the database name, event arguments
 * and view status from the view. Process opens a writable StreamContext, hands it to the model,
 * then runs base.Process, rolling back on any exception and closing the context in finally. The
 * add, update, default and delete handlers commit only when the model returns no exceptions, then
 * copy the returned entity and the event status and stage back to the view. Render pulls values
 * and draws the view, and UID02204AE is the entity that moves between them.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using Dot.StreamObject;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using System.Web;

namespace Ixlelin.UserPanel
{
	public class UID02204AUI : BaseAction
	{
		/// <summary>
		/// Tag passed to every ZZTrace call in this class.
		/// </summary>
		private const string ZFILE_NAME = "UID02204AC";
		private const string IXLELIN_EDITION = "MIN";
		
		/// <summary>
		/// Shared by OnRetrieve and OnUserDef; both overwrite UDEF_CODE, but Data entries set by a
		/// LOOKUP stay in place for later calls on the same instance.
		/// </summary>
		private XEventArgs _XEventArgs = new XEventArgs();
		private UID02204AM _UID02204AM = new UID02204AM();
		private WebLookup objWebLookup = new WebLookup();
		private WebOption objWebOption = new WebOption();
		private WebCellsPanel oWebWxfPanel = new WebCellsPanel();

		private ZZCaptions _Captions = new ZZCaptions();
		private UID02204AV _UID02204AV = new UID02204AV();

		public UID02204AUI()
		{
		}
		
		/// <summary>
		/// Builds lookup criteria according to cDefined_Code and calls the model's Retrieves. Any
		/// other code, such as "NEXT" from OnDelete, goes straight to the model with the current
		/// entity.
		/// </summary>
		public override void OnRetrieve(string cDefined_Code)
		{
			_XEventArgs.UDEF_CODE = cDefined_Code;
			// VO_NO is set on this entity by the PICKUP and ACTIVETAB branches before it is passed
			// to Retrieves.
			UID02204AE rUnit = _UID02204AV.Entity;
			if(cDefined_Code == "LOOKUP")
			{
				// Three cases decide the lookup column. An empty option searches "VO_NO".
				// "ZZLOOKUP_ANY_COLUMN" searches a list of four columns. Any other option is used
				// as the column name. Each case saves the lookup text and option in the panel
				// store so ACTIVETAB can restore them.
				if (_UID02204AV.ZZWebOption != "")
				{
					if (_UID02204AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
					{
						_XEventArgs.Data["LOOKUP_DATA"] = _UID02204AV.ZZLookup;
						_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02204AV.ZZWebOption;
						
						_UID02204AV.ZZPanels["UID02204A", "lookup"] = _UID02204AV.ZZLookup;
						_UID02204AV.ZZPanels["UID02204A", "column"] = _UID02204AV.ZZWebOption;
					}
					else
					{
						// Produces
						// ";VORHDTM.VO_NO;VORHDTM.ODTP_STATUS;VORHDTM.COMP_CODE;VORHDTM.ODTP_CODE",
						// with a separator before every entry including the first.
						String cColumns = "";
						cColumns += ";VORHDTM.VO_NO";
						cColumns += ";VORHDTM.ODTP_STATUS";
						cColumns += ";VORHDTM.COMP_CODE";
						cColumns += ";VORHDTM.ODTP_CODE";
						
						_XEventArgs.Data["LOOKUP_DATA"] = _UID02204AV.ZZLookup;
						_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = cColumns;
						
						_UID02204AV.ZZPanels["UID02204A", "lookup"] = _UID02204AV.ZZLookup;
						// The panel keeps the marker rather than the built list, so a restored tab
						// rebuilds the list on the next LOOKUP.
						_UID02204AV.ZZPanels["UID02204A", "column"] = "ZZLOOKUP_ANY_COLUMN";
					}
				}
				else
				{
					_XEventArgs.Data["LOOKUP_DATA"] = _UID02204AV.ZZLookup;
					_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "VO_NO";
					
					_UID02204AV.ZZPanels["UID02204A", "lookup"] = _UID02204AV.ZZLookup;
					// Stores the empty option, not "VO_NO", so after ACTIVETAB restores it the
					// next LOOKUP takes this default branch again.
					_UID02204AV.ZZPanels["UID02204A", "column"] = _UID02204AV.ZZWebOption;
				}
			}
			else if(cDefined_Code == "PICKUP")
			{
				// Parses ZZEventOpts as '|'-separated key=value pairs with Base64 decoding on;
				// VO_NO is the same key that PK_DATA encodes.
				Spliter oSpliter = new Spliter(_UID02204AV.ZZEventOpts);
				oSpliter.Separator = '|';
				oSpliter.Separatorb = '=';
				oSpliter.DecodeBase64 = true;

				oSpliter.Split();

				rUnit.VO_NO = oSpliter["VO_NO"];
			}			
			else if(cDefined_Code == "ACTIVETAB")
			{
				// Restores the lookup text, column, stage, view status and record key that were
				// saved under the "UID02204A" panel.
				_UID02204AV.ZZLookup = _UID02204AV.ZZPanels["UID02204A", "lookup"];
				_UID02204AV.ZZWebOption = _UID02204AV.ZZPanels["UID02204A", "column"];
				_UID02204AV.ZZEventStage = _UID02204AV.ZZPanels["UID02204A", "stage"];
				oWebWxfPanel.VIEW_STATUS = _UID02204AV.ZZPanels.getVContexts("UID02204A", "view_status");
				rUnit.VO_NO = _UID02204AV.ZZPanels["UID02204A", "XVO_NO"];
			}
			
			ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");
			UID02204AE rUnit2 = this._UID02204AM.Retrieves(_XEventArgs, rUnit);
			ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + rUnit2.DATA_STATUS_CODE);
			foreach(LogisticException LX in rUnit2.Exceptions)
				ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + LX.Name + " - " + LX.Logistic + " - " + LX.Refx);

			ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + rUnit2.Exceptions.Count);
			ZZTrace.Debug(ZFILE_NAME, rUnit2.VO_NO);
			
			// In both branches the returned entity replaces the view's only when DATA_STATUS_CODE
			// is "Verified". An entity left at its default "Unproven" leaves the view showing its
			// previous record.
			if(cDefined_Code == "LOOKUP")
			{
				if(rUnit2.DATA_STATUS_CODE == "Verified")
				{
					_UID02204AV.Entity = rUnit2;
					_UID02204AV.ZZVIEW_STATUS_CODE = _UID02204AV.ZZEventStatus;
					_UID02204AV.ZZVIEW_STAGEU_CODE = _UID02204AV.ZZEventStage;
				}
			}
			else
			{
				if(rUnit2.DATA_STATUS_CODE == "Verified")
				{
					_UID02204AV.Entity = rUnit2;
					_UID02204AV.ZZVIEW_STATUS_CODE = _UID02204AV.ZZEventStatus;
					_UID02204AV.ZZVIEW_STAGEU_CODE = _UID02204AV.ZZEventStage;
				}
			}
			
			// Copied whether or not the result was accepted, so the view can report why a retrieve
			// failed.
			_UID02204AV.Exceptions = rUnit2.Exceptions;

		}
		
		/// <summary>
		/// Asks the model for default values for the current entity and commits them if no
		/// exceptions came back.
		/// </summary>
		public override void OnDefault()
		{
            UID02204AE rUnit2 = _UID02204AM.Default(_UID02204AV.Entity);
			
			if(rUnit2.Exceptions.Count == 0)
			{
				// Commit comes before the view is updated; with exceptions nothing is committed
				// here, and Process still closes the context.
				Trans.Commit();

				_UID02204AV.Entity = rUnit2;
				_UID02204AV.ZZVIEW_STATUS_CODE = _UID02204AV.ZZEventStatus;
				_UID02204AV.ZZVIEW_STAGEU_CODE = _UID02204AV.ZZEventStage;
			}
			
			_UID02204AV.Exceptions = rUnit2.Exceptions;
		}
		
		/// <summary>
		/// Same pattern as OnDefault using the model's Update, with trace output of the status and
		/// each exception.
		/// </summary>
		public override void OnUpdate()
		{
            UID02204AE rUnit2 = _UID02204AM.Update(_UID02204AV.Entity);
			ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + rUnit2.DATA_STATUS_CODE);
			foreach(LogisticException LX in rUnit2.Exceptions)
				ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + LX.Name + " - " + LX.Logistic + " - " + LX.Refx);

			ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + rUnit2.Exceptions.Count);
			
			if(rUnit2.Exceptions.Count == 0)
			{
				Trans.Commit();

				_UID02204AV.Entity = rUnit2;
				_UID02204AV.ZZVIEW_STATUS_CODE = _UID02204AV.ZZEventStatus;
				_UID02204AV.ZZVIEW_STAGEU_CODE = _UID02204AV.ZZEventStage;
			}
			
			_UID02204AV.Exceptions = rUnit2.Exceptions;
		}
		
		/// <summary>
		/// Same pattern as OnUpdate using the model's AddNew.
		/// </summary>
		public override void OnAddNew()
		{
			UID02204AE rUnit2 = _UID02204AM.AddNew(_UID02204AV.Entity);
			ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + rUnit2.DATA_STATUS_CODE);
			foreach(LogisticException LX in rUnit2.Exceptions)
				ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + LX.Name + " - " + LX.Logistic + " - " + LX.Refx);

			ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + rUnit2.Exceptions.Count);
			
			if(rUnit2.Exceptions.Count == 0)
			{
				Trans.Commit();

				_UID02204AV.Entity = rUnit2;
				_UID02204AV.ZZVIEW_STATUS_CODE = _UID02204AV.ZZEventStatus;
				_UID02204AV.ZZVIEW_STAGEU_CODE = _UID02204AV.ZZEventStage;
			}

			_UID02204AV.Exceptions = rUnit2.Exceptions;
		}
		
		/// <summary>
		/// After a successful delete, OnRetrieve("NEXT") loads another record into the view in
		/// place of the deleted one.
		/// </summary>
		public override void OnDelete()
		{
            UID02204AE rUnit2 = _UID02204AM.Delete(_UID02204AV.Entity);
			
			if(rUnit2.Exceptions.Count == 0)
			{
				Trans.Commit();

				OnRetrieve("NEXT");

				_UID02204AV.ZZVIEW_STATUS_CODE = _UID02204AV.ZZEventStatus;
				_UID02204AV.ZZVIEW_STAGEU_CODE = _UID02204AV.ZZEventStage;
			}

			// These are the delete's exceptions and replace the list OnRetrieve just wrote to the
			// view.
			_UID02204AV.Exceptions = rUnit2.Exceptions;
		}
		
		/// <summary>
		/// Passes a custom action to the model with the action code, defined code, current view
		/// status and sender "UID02204A". Unlike the other handlers it never commits.
		/// </summary>
		public override void OnUserDef(string cAction_Code, string cDefined_Code)
		{
			_XEventArgs.UDEF_CODE = cDefined_Code;
			_XEventArgs.Events = cAction_Code;
			_XEventArgs.STATUS_CODE = _UID02204AV.ZZVIEW_STATUS_CODE;
			_XEventArgs.Sender = "UID02204A";
			UID02204AE rUnit2 = _UID02204AM.UserDefine(_XEventArgs, _UID02204AV.Entity);

			if (rUnit2.Exceptions.Count == 0)
			{
				_UID02204AV.Entity = rUnit2;
				_UID02204AV.ZZVIEW_STATUS_CODE = _UID02204AV.ZZEventStatus;
				_UID02204AV.ZZVIEW_STAGEU_CODE = _UID02204AV.ZZEventStage;
				ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
			}

			_UID02204AV.Exceptions = rUnit2.Exceptions;
		}
		
		/// <summary>
		/// Order matters: the context must exist and be set on the model before Initialize and
		/// base.Process run, since the handlers commit through Trans.
		/// </summary>
		public override void Process()
		{
			try
			{
				this.Trans = new StreamContext(DbName);
				this.Trans.Writeable = true;
				_UID02204AM.Trans = this.Trans;
				_UID02204AM.ZZLiveBlock = _UID02204AV.ZZLiveBlock;

				_UID02204AM.Initialize();

				base.Process();
				
				ZZTrace.Debug(ZFILE_NAME, "Process"); 
			}
			catch (LogisticException LX)
			{
				// Only LogisticException is added to the view's list; any other exception is
				// traced but not shown.
				_UID02204AV.Exceptions.Add(LX);
				ZZTrace.Error(ZFILE_NAME, LX);
				try
				{
					// A failed rollback is traced and swallowed so that the Close in finally still
					// runs.
					this.Trans.RollBack();
				}
				catch(Exception RX)
				{
					ZZTrace.Error(ZFILE_NAME, RX);
				}
			}
			catch (Exception X)
			{
				ZZTrace.Error(ZFILE_NAME, X);
				try
				{
					this.Trans.RollBack();
				}
				catch(Exception){}
			}
			finally
			{
				this.Trans.Close();
				ZZTrace.Debug(ZFILE_NAME, "Finally"); 
			}
		}

		/// <summary>
		/// Copies the view's database name, event arguments and status into this action. DbName
		/// must be set here because Process opens the context with it.
		/// </summary>
		public override void OnInit(HttpContext objHttpContext)
		{
			_UID02204AV.OnInit(objHttpContext);
			DbName = _UID02204AV.DbName;
			ZZEventArgs = _UID02204AV.ZZEventArgs;
			ZZVIEW_STATUS_CODE = _UID02204AV.ZZVIEW_STATUS_CODE;

			_UID02204AM.ZZLOGON_ID = _UID02204AV.ZZLOGON_ID;

			_UID02204AV.setValue();
		}

		/// <summary>
		/// getValue runs before Render.
		/// </summary>
		public override void Render(HtmlTextWriter objTextWriter)
		{
			_UID02204AV.getValue();
			_UID02204AV.Render(objTextWriter);
		}
	}
	/// <summary>
	/// Carries one VORHDTM row (the mapped properties) plus status, audit and security values
	/// between view and model.
	/// </summary>
	public class UID02204AE : EntityObject
	{
		private String _VO_NO="";

		[AttributeMapping(TableName="VORHDTM", ColumnName="VO_NO")]
		public String VO_NO
		{
			get { return _VO_NO;}
			set { _VO_NO = value;}
		}
		
		private String _ODTP_STATUS="";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ODTP_STATUS")]
		public String ODTP_STATUS
		{
			get { return _ODTP_STATUS;}
			set { _ODTP_STATUS = value;}
		}
		
		private String _COMP_CODE="";

		[AttributeMapping(TableName="VORHDTM", ColumnName="COMP_CODE")]
		public String COMP_CODE
		{
			get { return _COMP_CODE;}
			set { _COMP_CODE = value;}
		}
		
		private String _ODTP_CODE="";

		[AttributeMapping(TableName="VORHDTM", ColumnName="ODTP_CODE")]
		public String ODTP_CODE
		{
			get { return _ODTP_CODE;}
			set { _ODTP_CODE = value;}
		}
		
		private bool _REVERSE_BIT=false;

		[AttributeMapping(TableName="VORHDTM", ColumnName="REVERSE_BIT")]
		public bool REVERSE_BIT
		{
			get { return _REVERSE_BIT;}
			set { _REVERSE_BIT = value;}
		}
		
		/// <summary>
		/// Filled by the model; every handler tests its Count to decide whether to commit or accept
		/// the result.
		/// </summary>
		public List<LogisticException> Exceptions = new List<LogisticException>();

		private String _DATA_ATVT_CODE = "";

		public String DATA_ATVT_CODE
		{
			get { return _DATA_ATVT_CODE;}
			set { _DATA_ATVT_CODE = value;}
		}
		
		/// <summary>
		/// Starts as "Unproven"; OnRetrieve accepts an entity only after this becomes "Verified".
		/// </summary>
		private String _DATA_STATUS_CODE = "Unproven";

		public String DATA_STATUS_CODE
		{
			get { return _DATA_STATUS_CODE;}
			set { _DATA_STATUS_CODE = value;}
		}
		
		private String _ATVT_CODE = "";

		public String ATVT_CODE
		{
			get { return _ATVT_CODE;}
			set { _ATVT_CODE = value;}
		}
		
		private String _P_DATA = "";

		public String P_DATA
		{
			get { return _P_DATA;}
			set { _P_DATA = value;}
		}
		
		private Wxf _Wxf = new Wxf();

		public Wxf Wxf
		{
			get { return _Wxf;}
			set { _Wxf = value;}
		}

		/// <summary>
		/// Key string for PICKUP. For example, VO_NO "A1" gives the Base64 form of "VO_NO=A1".
		/// </summary>
		public String PK_DATA
		{
			get { return ZZGeneral.Base64Encoder("VO_NO=" + VO_NO); }
		}
		
		private String _USECURITY_CODE1 = "";

		public String USECURITY_CODE1
		{
			get { return _USECURITY_CODE1;}
			set { _USECURITY_CODE1 = value;}
		}
		
		private String _USECURITY_CODE2 = "";

		public String USECURITY_CODE2
		{
			get { return _USECURITY_CODE2;}
			set { _USECURITY_CODE2 = value;}
		}
		
		private String _USECURITY_CODE3 = "";

		public String USECURITY_CODE3
		{
			get { return _USECURITY_CODE3;}
			set { _USECURITY_CODE3 = value;}
		}
		
		private String _USECURITY_CODE4 = "";

		public String USECURITY_CODE4
		{
			get { return _USECURITY_CODE4;}
			set { _USECURITY_CODE4 = value;}
		}
		
		private String _USECURITY_CODE5 = "";

		public String USECURITY_CODE5
		{
			get { return _USECURITY_CODE5;}
			set { _USECURITY_CODE5 = value;}
		}
		
		private String _USECURITY_CODE6 = "";

		public String USECURITY_CODE6
		{
			get { return _USECURITY_CODE6;}
			set { _USECURITY_CODE6 = value;}
		}
		
		private int _USECURITY_RIGHT = 50;

		public int USECURITY_RIGHT
		{
			get { return _USECURITY_RIGHT;}
			set { _USECURITY_RIGHT = value;}
		}

		private String _UZADD_DATE = "";

		public String UZADD_DATE
		{
			get { return _UZADD_DATE;}
			set { _UZADD_DATE = value;}
		}
		
		private String _UZADD_USER = "";

		public String UZADD_USER
		{
			get { return _UZADD_USER;}
			set { _UZADD_USER = value;}
		}
		
		private String _UZCHG_DATE = "";

		public String UZCHG_DATE
		{
			get { return _UZCHG_DATE;}
			set { _UZCHG_DATE = value;}
		}
		
		private String _UZCHG_USER = "";

		public String UZCHG_USER
		{
			get { return _UZCHG_USER;}
			set { _UZCHG_USER = value;}
		}
	}
}
