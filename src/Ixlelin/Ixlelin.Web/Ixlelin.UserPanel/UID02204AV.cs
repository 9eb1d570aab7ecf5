/*
 * Builds and renders a web screen for VORHDTM records: a small entry form, a lookup bar and a
 * paged grid, all placed in one window. OnInit reads request state from _XState and the live
 * block, creates the shared StreamContext `Trans`, and builds the panels, lookup options, form
 * fields, generated CDF fields, permission-gated audit captions and the grid, adding each to
 * oWindow. setValue copies control text into the entity, and getValue copies entity values back to
 * the controls and panels. Render builds the toolbar, writes view status and stage back to state,
 * applies the lookup filter to the grid and renders the window. Render and both value methods rely
 * on objects created in OnInit, so OnInit runs first.
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Collections.Generic;

using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
	public class UID02204AV
	{

		/// <summary>
		/// Used as the source tag for every ZZTrace call in this class.
		/// </summary>
		private const string ZFILE_NAME = "UID02204AV";
		/// <summary>
		/// Handed to _WebCellsPanel.ZZMUKI_EDITION in OnInit.
		/// </summary>
		private const string IXLELIN_EDITION = "MIN";

		// object
		private Ixlelin.Framework.ZZCaptions _Captions = new Ixlelin.Framework.ZZCaptions();
		/// <summary>
		/// Null until OnInit creates it. It collects the fields through AddObject and AuthObject,
		/// then is added to oWindow.
		/// </summary>
		private XForm oXForm;
		/// <summary>
		/// The entity is shared by setValue, getValue and Render; Render reads its DATA_STATUS_CODE
		/// and PK_DATA. The Entity property can replace it.
		/// </summary>
		private UID02204AE _UID02204AEntity = new UID02204AE();
		private Ixlelin.Framework.Util.XConvert _Convert = new Ixlelin.Framework.Util.XConvert();
		/// <summary>
		/// This starting instance is replaced in OnInit by the panels that dbTab creates. getValue
		/// and Render then write into that replacement.
		/// </summary>
		private Ixlelin.Framework.UI.WebPanels objWebPanels = new Ixlelin.Framework.UI.WebPanels();
		/// <summary>
		/// Created in OnInit from DbName and handed to every helper that takes a Trans, so all of
		/// them share one context. It stays null before OnInit.
		/// </summary>
		private Dot.StreamObject.StreamContext Trans;
		private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		/// <summary>
		/// Handed to oWindow in Render, so anything added to this list before Render reaches the
		/// window.
		/// </summary>
		public List<LogisticException> Exceptions = new List<LogisticException>();

		// Web Control
		private XEventArgs objXEventArgs = new XEventArgs();
		/// <summary>
		/// Holds the per-request state keys: OnInit reads them, setValue checks IsPostBack, and
		/// Render writes view status and stage back.
		/// </summary>
		private Ixlelin.Framework.UI.XStatus _XState = new Ixlelin.Framework.UI.XStatus();
		/// <summary>
		/// The Text of _WebLookup is the search value and the Text of _WebOption is the chosen
		/// column; ZZLookup and ZZWebOption set them, and Render combines them into a where clause.
		/// </summary>
		private WebLookup _WebLookup = new WebLookup();
		private WebOption _WebOption = new WebOption();
		private Window oWindow = new Window();
		private WebBTNS objWebBTNS = new WebBTNS();
		private WebCellsPanel _WebCellsPanel = new WebCellsPanel();

		/// <summary>
		/// Editable fields; setValue reads their Text and getValue writes it. Each Name set in
		/// OnInit must match the field id that its blur script passes.
		/// </summary>
		private WebTextBox objVORHDTM_VO_NO = new WebTextBox();
		private WebTextBox objVORHDTM_ODTP_STATUS = new WebTextBox();
		private WebTextBox objVORHDTM_COMP_CODE = new WebTextBox();
		/// <summary>
		/// Each browser is attached to its text box through Browser in OnInit, with its own
		/// UGET_CODE and ACTIVE_FIELD.
		/// </summary>
		private WebBrowser objVORHDTM_COMP_CODEBrw = new WebBrowser();
		private WebTextBox objVORHDTM_ODTP_CODE = new WebTextBox();
		private WebBrowser objVORHDTM_ODTP_CODEBrw = new WebBrowser();
		private WebCheckBox objVORHDTM_REVERSE_BIT = new WebCheckBox();
		/// <summary>
		/// These captions are placed on the form only when the SECURITY_CODE access check passes,
		/// but getValue fills their Text either way.
		/// </summary>
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_USECURITY_CODE1 = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_USECURITY_CODE2 = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_USECURITY_CODE3 = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_USECURITY_CODE4 = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_USECURITY_CODE5 = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_USECURITY_CODE6 = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_UZADD_DATE = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_UZADD_USER = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_UZCHG_DATE = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_UZCHG_USER = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_USECURITY_RIGHT = new Ixlelin.Framework.UI.WebCaption();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_USTAGE_CODE = new Ixlelin.Framework.UI.WebCaption();
		/// <summary>
		/// Added to the form with STATUS_CODE HIDDEN, whatever the permission result.
		/// </summary>
		private Ixlelin.Framework.UI.WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
		private Ixlelin.Framework.UI.WebCaption objVORHDTM_XUID_CODE = new Ixlelin.Framework.UI.WebCaption();


		/// <summary>
		/// Gets one control per ZZCDF row, added in OnInit in row order.
		/// </summary>
		private List<AComponent> _ZZCDFElect = new List<AComponent>();

		private string _ATVT_CODE = "";
		/// <summary>
		/// OnInit assigns the same value again before using it.
		/// </summary>
		private string UID_CODE = "UID02204A";
		private string _DbName = "";
		/// <summary>
		/// Returned through DATA_STATUS_CODE; Render takes the data status from the entity instead.
		/// </summary>
		private string _DATA_STATUS_CODE = "NONE";

		// variable
		private string _LOGON_LANG = "";
		/// <summary>
		/// Key into XLiveManagement; OnInit fills it from _XState before looking up LOGON_ID.
		/// </summary>
		private string _ZZLiveBlock = "";
		private string _ZZEventOpts = "";
		private string _ZZVIEW_STATUS_CODE = "";
		private string _ZZVIEW_STAGEU_CODE = "";
		private string _ZZEventStatus = "";
		private string _ZZEventStage = "";
		private string _ZZEventArgs = "";
		private string _ZZLOGON_ID = "";
		//--------------------------------------------------------------

		public void setValue()
		{
			_UID02204AEntity.VO_NO = _Convert.ToString(objVORHDTM_VO_NO.Text);			
			// An empty IsPostBack state value means first load. In that case a non-empty request
			// value lnk_VORHDTM_VO_NO replaces the text box value: a request carrying
			// lnk_VORHDTM_VO_NO=A100 sets VO_NO to A100 even when the box is blank. On postback
			// the box value stands.
			if (_XState["IsPostBack"] == "")
			{
				if (ZZGeneral.XRequest("lnk_VORHDTM_VO_NO") != "")
				{
					_UID02204AEntity.VO_NO = ZZGeneral.XRequest("lnk_VORHDTM_VO_NO");
				}
			}
			_UID02204AEntity.ODTP_STATUS = _Convert.ToString(objVORHDTM_ODTP_STATUS.Text);
			_UID02204AEntity.COMP_CODE = _Convert.ToString(objVORHDTM_COMP_CODE.Text);
			_UID02204AEntity.ODTP_CODE = _Convert.ToString(objVORHDTM_ODTP_CODE.Text);
			// The checkbox state travels as Text, which _Convert turns into a boolean; getValue
			// writes it back with _Convert.ToString.
			_UID02204AEntity.REVERSE_BIT = _Convert.ToBoolean(objVORHDTM_REVERSE_BIT.Text);
		}

		public void getValue()
		{
			// Also stores VO_NO in the panels under the key pair UID02204A / XVO_NO, separately
			// from the text box.
			objWebPanels["UID02204A", "XVO_NO"] = _Convert.ToString(_UID02204AEntity.VO_NO);
			objVORHDTM_VO_NO.Text = _Convert.ToString(_UID02204AEntity.VO_NO);
			objVORHDTM_ODTP_STATUS.Text = _Convert.ToString(_UID02204AEntity.ODTP_STATUS);
			objVORHDTM_COMP_CODE.Text = _Convert.ToString(_UID02204AEntity.COMP_CODE);
			objVORHDTM_ODTP_CODE.Text = _Convert.ToString(_UID02204AEntity.ODTP_CODE);
			objVORHDTM_REVERSE_BIT.Text = _Convert.ToString(_UID02204AEntity.REVERSE_BIT);
			objVORHDTM_USECURITY_CODE1.Text = _UID02204AEntity.USECURITY_CODE1;
			objVORHDTM_USECURITY_CODE2.Text = _UID02204AEntity.USECURITY_CODE2;
			objVORHDTM_USECURITY_CODE3.Text = _UID02204AEntity.USECURITY_CODE3;
			objVORHDTM_USECURITY_CODE4.Text = _UID02204AEntity.USECURITY_CODE4;
			objVORHDTM_USECURITY_CODE5.Text = _UID02204AEntity.USECURITY_CODE5;
			objVORHDTM_USECURITY_CODE6.Text = _UID02204AEntity.USECURITY_CODE6;
			// USECURITY_RIGHT is not a string, so it goes through ToString; the other captions
			// take entity strings directly.
			objVORHDTM_USECURITY_RIGHT.Text = _UID02204AEntity.USECURITY_RIGHT.ToString();
			objVORHDTM_UZADD_DATE.Text = _UID02204AEntity.UZADD_DATE;
			objVORHDTM_UZADD_USER.Text = _UID02204AEntity.UZADD_USER;
			objVORHDTM_UZCHG_DATE.Text = _UID02204AEntity.UZCHG_DATE;
			objVORHDTM_UZCHG_USER.Text = _UID02204AEntity.UZCHG_USER;
		}

		/// <summary>
		/// The order inside matters: DbName before Trans, _XState.OnInit before any state read,
		/// LoadCaption before any Caption call, every form part before AddWebForm, and
		/// oWindow.OnInit last.
		/// </summary>
		public void OnInit(HttpContext objHttpContext)
		{
			UID_CODE = "UID02204A";
			// Must be set before the StreamContext below, which is built from it.
			DbName = ZZGeneral.DbName();
			// Initialises _XState before the state is read below, so the keys read there come from
			// the current request.
			_XState.OnInit(objHttpContext);
			_XState["ZZXUID_CODE"] = UID_CODE;
			_XState["ZZUSQL_CODE"] = "QID02204A";
			ZZEventOpts = _XState["ZZEventOpts"];
			ZZLiveBlock = _XState["ZZLiveBlock"];
			LOGON_LANG = _XState["LOGON_LANG"];
			ZZEventStatus = _XState["ZZEventStatus"];
			ZZEventStage = _XState["ZZEventStage"];
			ZZEventArgs = _XState["ZZEventArgs"];
			ZZVIEW_STATUS_CODE = _XState["ZZVIEW_STATUS_CODE"];
			ZZVIEW_STAGEU_CODE = _XState["ZZVIEW_STAGEU_CODE"];

			Trans = new Dot.StreamObject.StreamContext(DbName);
			ZZTrace.Debug(ZFILE_NAME, "...123456...---"+ZZLiveBlock);

			// Get Information from ZZLiveBlock
			XLiveManagement objXLiveManagement = XLiveManagement.getInstance();
			objXLiveManagement.DbName = DbName;
			ZZLOGON_ID = objXLiveManagement[ZZLiveBlock].getValue("LOGON_ID");
			// A language already in state wins. Only an empty value falls back to the live block
			// entry.
			if (LOGON_LANG == "")
			{
				LOGON_LANG = objXLiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
			}

			// Create WebPanels
			_Convert.ZZLiveBlock = ZZLiveBlock;
			_Convert.Trans = Trans;
			_Captions = new ZZCaptions();
			_Captions.DbName = DbName;
			_DocsPermission.Trans = Trans;
			dbTab objdbTab = new dbTab();
			objdbTab.UID_CODE = UID_CODE;
			objdbTab.Trans = Trans;
			// Builds the panel set for UID_CODE, which then replaces the default objWebPanels and
			// is added to the window.
			objdbTab.Create();
			objWebPanels = objdbTab.Panels;

			oWindow.AddPanels(objWebPanels);
			oWindow.Trans = Trans;
			oWindow.ZZLiveBlock = ZZLiveBlock;
			oWindow.LOGON_LANG = LOGON_LANG;

			ZZSetting objZZSetting = new ZZSetting();
			objZZSetting.Trans = Trans;

			// Loads the caption texts; every Caption call below runs after it.
			_Captions.LoadCaption();

			_WebOption.Name = "Txt_Quick_Field";
			_WebOption.STATUS_CODE = "VIEW";
			_WebOption.VIEW_STATUS_CODE = "VIEW";

			bool IsAnyField = objZZSetting.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");

			// When the setting yields true, the any-column choice is added first, ahead of the
			// column options, and the option control's STATUS_CODE and VIEW_STAGEU_CODE become
			// HIDDEN; otherwise both stay VIEW.
			if (IsAnyField)
			{
				_WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
				_WebOption.STATUS_CODE = "HIDDEN";
				_WebOption.VIEW_STAGEU_CODE = "HIDDEN";
			}

			// The option keys are table.column names. Render's XColumns lists the same four, so
			// adding a column means changing both places.
			_WebOption.Add("VORHDTM.VO_NO", _Captions.Caption(UID_CODE, "lbl_VO_NO"));
			_WebOption.Add("VORHDTM.ODTP_STATUS", _Captions.Caption(UID_CODE, "lbl_ODTP_STATUS"));
			_WebOption.Add("VORHDTM.COMP_CODE", _Captions.Caption(UID_CODE, "lbl_COMP_CODE"));
			_WebOption.Add("VORHDTM.ODTP_CODE", _Captions.Caption(UID_CODE, "lbl_ODTP_CODE"));


			_WebLookup.UGET_CODE = "QDD02204A";
			_WebLookup.Trans = Trans;
			_WebLookup.DbName = DbName;
			_WebLookup.XWebOption = _WebOption;
			oWindow.AddLookUp(_WebLookup);

			// Instance XOption
			XOption objXOption = new XOption();
			objXOption.UID_CODE = UID_CODE;
			objXOption.Trans = Trans;

			XDepend objXDepend = new XDepend();
			objXDepend.UID_CODE = UID_CODE;
			objXDepend.Trans = Trans;

			ZZCDF objZZCDF = new ZZCDF();
			objZZCDF.UID_CODE = UID_CODE;
			objZZCDF.Trans = Trans;

			oXForm = new XForm();
			oXForm.UID_CODE = UID_CODE;
			oXForm.DbName = DbName;
			objVORHDTM_VO_NO.Name = "Txt_VORHDTM_VO_NO";
			objVORHDTM_VO_NO.OnBlurEvents = "";
			// Length caps VO_NO at 12 where the other text fields get 8. Index values ascend
			// 102000, 103000, 104000, 105000 and 110000; the hidden box uses 102002, and CDF
			// controls take theirs from ORDINAL.
			objVORHDTM_VO_NO.Length = 12;
			objVORHDTM_VO_NO.Height = 0;
			objVORHDTM_VO_NO.Decimal_Point = 0;
			objVORHDTM_VO_NO.STATUS_CODE = "";
			objVORHDTM_VO_NO.Compulsory = false;
			objVORHDTM_VO_NO.Caption = _Captions.Caption(UID_CODE, "lbl_VO_NO");
			objVORHDTM_VO_NO.COLSPAN = 1;
			objVORHDTM_VO_NO.ROWSPAN = 1;
			objVORHDTM_VO_NO.Index = 102000;
			objVORHDTM_VO_NO.NEW_LINE = true;
			objVORHDTM_VO_NO.NEW_CELL = true;
			objVORHDTM_VO_NO.LINE_REVEAL = false;
			oXForm.AddObject(objVORHDTM_VO_NO);

			objVORHDTM_ODTP_STATUS.Name = "Txt_VORHDTM_ODTP_STATUS";
			objVORHDTM_ODTP_STATUS.OnBlurEvents = "";
			objVORHDTM_ODTP_STATUS.Length = 8;
			objVORHDTM_ODTP_STATUS.Height = 0;
			objVORHDTM_ODTP_STATUS.Decimal_Point = 0;
			objVORHDTM_ODTP_STATUS.STATUS_CODE = "";
			objVORHDTM_ODTP_STATUS.Compulsory = false;
			objVORHDTM_ODTP_STATUS.Caption = _Captions.Caption(UID_CODE, "lbl_ODTP_STATUS");
			objVORHDTM_ODTP_STATUS.COLSPAN = 1;
			objVORHDTM_ODTP_STATUS.ROWSPAN = 1;
			objVORHDTM_ODTP_STATUS.Index = 103000;
			objVORHDTM_ODTP_STATUS.NEW_LINE = false;
			objVORHDTM_ODTP_STATUS.NEW_CELL = true;
			objVORHDTM_ODTP_STATUS.LINE_REVEAL = false;
			oXForm.AddObject(objVORHDTM_ODTP_STATUS);

			objVORHDTM_COMP_CODE.Name = "Txt_VORHDTM_COMP_CODE";
			objVORHDTM_COMP_CODE.OnBlurEvents = "";
			objVORHDTM_COMP_CODE.Length = 8;
			objVORHDTM_COMP_CODE.Height = 0;
			objVORHDTM_COMP_CODE.Decimal_Point = 0;
			// ADDNEW status and Compulsory true are applied to COMP_CODE, ODTP_CODE and
			// REVERSE_BIT alike, except that REVERSE_BIT stays optional.
			objVORHDTM_COMP_CODE.STATUS_CODE = "ADDNEW";
			objVORHDTM_COMP_CODE.Compulsory = true;
			objVORHDTM_COMP_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_COMP_CODE");
			objVORHDTM_COMP_CODE.COLSPAN = 1;
			objVORHDTM_COMP_CODE.ROWSPAN = 1;
			objVORHDTM_COMP_CODE.Index = 104000;
			objVORHDTM_COMP_CODE.NEW_LINE = false;
			objVORHDTM_COMP_CODE.NEW_CELL = true;
			objVORHDTM_COMP_CODE.LINE_REVEAL = false;
			oXForm.AddObject(objVORHDTM_COMP_CODE);
			objVORHDTM_COMP_CODE.Browser = objVORHDTM_COMP_CODEBrw;

			objVORHDTM_COMP_CODEBrw.UGET_CODE = "COMP_CODE";
			objVORHDTM_COMP_CODEBrw.Data_Viewer = "";
			objVORHDTM_COMP_CODEBrw.ACTIVE_FIELD = "ZNCOMPTM.COMP_CODE";
			// This overwrites the empty OnBlurEvents set above. The script arguments must match
			// the browser's UGET_CODE and the box Name, or the refresh targets the wrong lookup or
			// field.
			objVORHDTM_COMP_CODE.OnBlurEvents = "RefreshData('COMP_CODE','XREF','Txt_VORHDTM_COMP_CODE');";
			objVORHDTM_COMP_CODE.UGET_CODE = "COMP_CODE";

			objVORHDTM_ODTP_CODE.Name = "Txt_VORHDTM_ODTP_CODE";
			objVORHDTM_ODTP_CODE.OnBlurEvents = "";
			objVORHDTM_ODTP_CODE.Length = 8;
			objVORHDTM_ODTP_CODE.Height = 0;
			objVORHDTM_ODTP_CODE.Decimal_Point = 0;
			objVORHDTM_ODTP_CODE.STATUS_CODE = "ADDNEW";
			objVORHDTM_ODTP_CODE.Compulsory = true;
			objVORHDTM_ODTP_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_ODTP_CODE");
			objVORHDTM_ODTP_CODE.COLSPAN = 1;
			objVORHDTM_ODTP_CODE.ROWSPAN = 1;
			objVORHDTM_ODTP_CODE.Index = 105000;
			objVORHDTM_ODTP_CODE.NEW_LINE = true;
			objVORHDTM_ODTP_CODE.NEW_CELL = true;
			objVORHDTM_ODTP_CODE.LINE_REVEAL = false;
			oXForm.AddObject(objVORHDTM_ODTP_CODE);
			objVORHDTM_ODTP_CODE.Browser = objVORHDTM_ODTP_CODEBrw;

			objVORHDTM_ODTP_CODEBrw.UGET_CODE = "UGET0075A";
			objVORHDTM_ODTP_CODEBrw.Data_Viewer = "";
			objVORHDTM_ODTP_CODEBrw.ACTIVE_FIELD = "ZUODTPTM.ODTP_CODE";
			// Same pattern as COMP_CODE: the UGET0075A code appears in the browser, the blur
			// script and the box, and all three must agree.
			objVORHDTM_ODTP_CODE.OnBlurEvents = "RefreshData('UGET0075A','XREF','Txt_VORHDTM_ODTP_CODE');";
			objVORHDTM_ODTP_CODE.UGET_CODE = "UGET0075A";

			objVORHDTM_REVERSE_BIT.Name = "Txt_VORHDTM_REVERSE_BIT";
			objVORHDTM_REVERSE_BIT.OnBlurEvents = "";
			objVORHDTM_REVERSE_BIT.Length = 0;
			objVORHDTM_REVERSE_BIT.Height = 0;
			objVORHDTM_REVERSE_BIT.Decimal_Point = 0;
			objVORHDTM_REVERSE_BIT.STATUS_CODE = "ADDNEW";
			objVORHDTM_REVERSE_BIT.Compulsory = false;
			objVORHDTM_REVERSE_BIT.Caption = _Captions.Caption(UID_CODE, "lbl_REVERSE_BIT");
			objVORHDTM_REVERSE_BIT.COLSPAN = 1;
			objVORHDTM_REVERSE_BIT.ROWSPAN = 1;
			objVORHDTM_REVERSE_BIT.Index = 110000;
			objVORHDTM_REVERSE_BIT.NEW_LINE = false;
			objVORHDTM_REVERSE_BIT.NEW_CELL = true;
			objVORHDTM_REVERSE_BIT.LINE_REVEAL = false;
			oXForm.AddObject(objVORHDTM_REVERSE_BIT);

			// CDF
			objZZCDF.Process();
			AComponent _objCDFElect;
			foreach (VContexts objZZCDF_Row in objZZCDF.ZZCDFS)
			{
				// Control type comes from CDF_TP_CODE: D gives a date box, L a checkbox, N a float
				// box, and any other value, empty included, a text box.
				if (objZZCDF_Row.getValue("CDF_TP_CODE") == "D")
				{												
					_objCDFElect = new WebDateBox();
				}
				else if (objZZCDF_Row.getValue("CDF_TP_CODE") == "L")
				{					
					_objCDFElect = new WebCheckBox();
				}
				else if (objZZCDF_Row.getValue("CDF_TP_CODE") == "N")
				{					
					_objCDFElect = new WebFloatBox();
				}
				else
				{					
					_objCDFElect = new WebTextBox();
				}
				_objCDFElect.Name = "Txt_CDF_" + objZZCDF_Row.getValue("CDF_CODE");
				_objCDFElect.Length = objZZCDF_Row.getInteger("CDF_LENGTH");
				_objCDFElect.Height = 1;
				_objCDFElect.Decimal_Point = objZZCDF_Row.getInteger("DECIMAL_POINT");
				_objCDFElect.STATUS_CODE = objZZCDF_Row.getValue("STATUS_CODE");
				// A field is compulsory exactly when its column is not nullable.
				_objCDFElect.Compulsory = !objZZCDF_Row.getBoolean("COLUMN_NULLABLE");
				// A non-empty LABEL_ID is looked up as a caption key. Otherwise the raw CDF_NAME01
				// text is shown.
				if (objZZCDF_Row.getValue("LABEL_ID") != "")
				{
					_objCDFElect.Caption = _Captions.Caption(UID_CODE, objZZCDF_Row.getValue("LABEL_ID"));
				}
				else
				{
					_objCDFElect.Caption = objZZCDF_Row.getValue("CDF_NAME01");
				}
				_objCDFElect.COLSPAN = 1;
				_objCDFElect.ROWSPAN = 1;
				// Index comes from ORDINAL, so CDF fields sort among the fixed fields by that
				// number.
				_objCDFElect.Index = objZZCDF_Row.getInteger("ORDINAL");
				_objCDFElect.NEW_LINE = true;
				_objCDFElect.NEW_CELL = true;
				_objCDFElect.LINE_REVEAL = false;
				_ZZCDFElect.Add(_objCDFElect);     //ZZCDF
				oXForm.AddObject(_objCDFElect);     //ZZCDF
			}

			// The audit and security captions are added through AuthObject only when the logon id
			// has SECURITY_CODE access for this screen.
			if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE"))
			{

				// NEW_LINE is set true on CODE1, CODE3, CODE5, RIGHT, UZADD_DATE and UZCHG_DATE
				// and left unset on the caption that follows each of them.
				objVORHDTM_USECURITY_CODE1.NEW_LINE = true;
				objVORHDTM_USECURITY_CODE1.Name = "Txt_VORHDTM_USECURITY_CODE1";
				objVORHDTM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
				oXForm.AuthObject(objVORHDTM_USECURITY_CODE1);

				objVORHDTM_USECURITY_CODE2.Name = "Txt_VORHDTM_USECURITY_CODE2";
				objVORHDTM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
				oXForm.AuthObject(objVORHDTM_USECURITY_CODE2);

				objVORHDTM_USECURITY_CODE3.NEW_LINE = true;
				objVORHDTM_USECURITY_CODE3.Name = "Txt_VORHDTM_USECURITY_CODE3";
				objVORHDTM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
				oXForm.AuthObject(objVORHDTM_USECURITY_CODE3);

				objVORHDTM_USECURITY_CODE4.Name = "Txt_VORHDTM_USECURITY_CODE4";
				objVORHDTM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
				oXForm.AuthObject(objVORHDTM_USECURITY_CODE4);

				objVORHDTM_USECURITY_CODE5.NEW_LINE = true;
				objVORHDTM_USECURITY_CODE5.Name = "Txt_VORHDTM_USECURITY_CODE5";
				objVORHDTM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
				oXForm.AuthObject(objVORHDTM_USECURITY_CODE5);

				objVORHDTM_USECURITY_CODE6.Name = "Txt_VORHDTM_USECURITY_CODE6";
				objVORHDTM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
				oXForm.AuthObject(objVORHDTM_USECURITY_CODE6);

				objVORHDTM_USECURITY_RIGHT.NEW_LINE = true;
				objVORHDTM_USECURITY_RIGHT.Name = "Txt_VORHDTM_USECURITY_RIGHT";
				objVORHDTM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
				oXForm.AuthObject(objVORHDTM_USECURITY_RIGHT);

				objVORHDTM_USTAGE_CODE.NEW_LINE = false;
				objVORHDTM_USTAGE_CODE.Name = "Txt_VORHDTM_USTAGE_CODE";
				objVORHDTM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
				oXForm.AuthObject(objVORHDTM_USTAGE_CODE);

				objVORHDTM_UZADD_DATE.NEW_LINE = true;
				objVORHDTM_UZADD_DATE.Name = "Txt_VORHDTM_UZADD_DATE";
				objVORHDTM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
				oXForm.AuthObject(objVORHDTM_UZADD_DATE);

				objVORHDTM_UZADD_USER.Name = "Txt_VORHDTM_UZADD_USER";
				objVORHDTM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
				oXForm.AuthObject(objVORHDTM_UZADD_USER);

				objVORHDTM_UZCHG_DATE.NEW_LINE = true;
				objVORHDTM_UZCHG_DATE.Name = "Txt_VORHDTM_UZCHG_DATE";
				objVORHDTM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
				oXForm.AuthObject(objVORHDTM_UZCHG_DATE);

				objVORHDTM_UZCHG_USER.Name = "Txt_VORHDTM_UZCHG_USER";
				objVORHDTM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
				oXForm.AuthObject(objVORHDTM_UZCHG_USER);
			}

			// The hidden box is added through AddObject outside the permission check, so it is
			// always part of the form.
			objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
			objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
			objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
			objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
			objDATA_VFS_UXDIR_CODE.Index = 102002;
			objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
			oXForm.AddObject(objDATA_VFS_UXDIR_CODE);

			// Added through AuthObject outside the permission check, with its Text fixed to the
			// screen code.
			objVORHDTM_XUID_CODE.NEW_LINE = true;
			objVORHDTM_XUID_CODE.Name = "Txt_VORHDTM_XUID_CODE";
			objVORHDTM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
			objVORHDTM_XUID_CODE.Text = "UID02204A";
			oXForm.AuthObject(objVORHDTM_XUID_CODE);
			_Captions.Caption(UID_CODE, "lbl_XUID_CODE");


			// Runs after every field is added, and its dependencies are attached to the form
			// before the form goes into the window.
			objXDepend.Process();
			oXForm.AddXDepend(objXDepend.Depends);

			oWindow.AddWebForm(oXForm);

			_WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
			_WebCellsPanel.Name = "Wxf";
			_WebCellsPanel.UID_CODE = UID_CODE;
			_WebCellsPanel.USQL_CODE = "QID02204A";
			_WebCellsPanel.STATUS_CODE = "VIEW";
			_WebCellsPanel.IsRender = true;
			_WebCellsPanel.DbName = DbName;
			// PageSize 15 sets the grid page size.
			_WebCellsPanel.PageSize = 15;
			// The grid's OnInit runs after its codes, DbName and status are set; WxfLook_Up is set
			// after that call.
			_WebCellsPanel.OnInit(objHttpContext);
			_WebCellsPanel.WxfLook_Up = true;
			// USQL_CODE is set just above, so the grid is added to the window as the code stands.
			if (_WebCellsPanel.USQL_CODE != "")
			{
				oWindow.AddWxfPanel(_WebCellsPanel);
			}
			oWindow.DbName = DbName;
			// The window initialises last, after panels, lookup, form and grid are all added.
			oWindow.OnInit(objHttpContext);
		}

		public void Render(HtmlTextWriter objTextWriter)
		{
			// Copies the grid's view status and the current stage into the panels before the
			// toolbar is built.
			objWebPanels.setValue("UID02204A", "view_status", _WebCellsPanel.VIEW_STATUS);
			objWebPanels["UID02204A", "stage"] = ZZVIEW_STAGEU_CODE;

			dbToolbar objdbToolbar = new dbToolbar();
			objdbToolbar.BTNS_CODE = "BASIC;";
			objdbToolbar.UID_CODE = UID_CODE;
			objdbToolbar.Trans = Trans;
			// Toolbar buttons are chosen using the entity's data status, so setting or reading the
			// entity must happen before Render.
			objdbToolbar.DATA_STATUS_CODE = _UID02204AEntity.DATA_STATUS_CODE;
			objdbToolbar.Process();
			objWebBTNS = objdbToolbar.XWebBTNS;
			
			// Add Button
			ZZBTNS objZZBTNS = new ZZBTNS();
			objZZBTNS.BTNS_CODE = "UID02204A_FUNS;Basic_VFS";
			objZZBTNS.UID_CODE = UID_CODE;
			objZZBTNS.BTN_CLASS_CODE = "FUNS";
			objZZBTNS.Trans = Trans;
			objZZBTNS.DATA_STATUS_CODE = _UID02204AEntity.DATA_STATUS_CODE;
			objZZBTNS.Process();
			if (objZZBTNS.BTNS != null)
			{
			}  

			// Print
			ZZBTNS objZZBTNS2 = new ZZBTNS();
			objZZBTNS2.BTNS_CODE = "ADVANCE;UID02204A";
			objZZBTNS2.UID_CODE = UID_CODE;
			objZZBTNS2.BTN_CLASS_CODE = "PRINT";
			objZZBTNS2.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			objZZBTNS2.Trans = Trans;
			objZZBTNS2.DATA_STATUS_CODE = _UID02204AEntity.DATA_STATUS_CODE;
			objZZBTNS2.Process();
			if (objZZBTNS2.BTNS != null)
			{		
			}			

			// Only the basic toolbar set from dbToolbar is added to the window.
			oWindow.AddToolBar(objWebBTNS);
			// Stage and status go back into _XState, so the next request's OnInit reads the same
			// values.
			objVORHDTM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
			_XState["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
			_XState["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
			oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;

			_WebCellsPanel.Trans = Trans;
			_WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			_WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.ZZEventArgs = ZZEventArgs;
			// The grid gets the entity's PK_DATA as its pointer value.
			_WebCellsPanel.Pointer_Value = _UID02204AEntity.PK_DATA;
			if (_WebCellsPanel.USQL_CODE != "")
			{
				// A filter is added only when both a column choice and a search value are present;
				// with either empty the grid is processed unfiltered.
				if (_WebOption.Text != "" &&
				_WebLookup.Text != "")
				{
					// The result is
					// ";VORHDTM.VO_NO;VORHDTM.ODTP_STATUS;VORHDTM.COMP_CODE;VORHDTM.ODTP_CODE",
					// with a leading semicolon.
					string XColumns = "";
					XColumns += ";VORHDTM.VO_NO";
					XColumns += ";VORHDTM.ODTP_STATUS";
					XColumns += ";VORHDTM.COMP_CODE";
					XColumns += ";VORHDTM.ODTP_CODE";
					

					ZZTrace.Error( ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);
					// Three cases. An option text containing ";" is treated as a column list
					// searched as any-column. Exactly ZZLOOKUP_ANY_COLUMN searches XColumns.
					// Anything else is one column: option VORHDTM.COMP_CODE with lookup A1 gives
					// AddXWhereClause("", "VORHDTM.COMP_CODE", "A1").
					if (_WebOption.Text.IndexOf(";") >= 0)
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
					}
					else
					{
						if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
						{
							_WebCellsPanel.AddXWhereClause(_WebOption.Text, XColumns, _WebLookup.Text);
						}
						else
						{
							_WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
						}
					}
				}			
			}

			// The grid is processed after any where clause is added, so the filter applies to this
			// render.
			_WebCellsPanel.Process();
			// The window gets the state object that now holds the updated view status and stage.
			oWindow.WindowsStatus = _XState;
			oWindow.UID_CODE = "UID02204A";
			oWindow.Template = "";
			oWindow.Trans = Trans;
			oWindow.Exceptions = Exceptions;
			oWindow.Render(objTextWriter);
		}

		// Accessors และ Function
		public UID02204AE Entity	// value
		{	
			get{ return _UID02204AEntity; } 
			set{ _UID02204AEntity = value; } 
		}
		public string ZZLookup	// value
		{
			// Read in Render as the search value, so it must be set before Render to filter the
			// grid.
			set { _WebLookup.Text = value; }
			get { return _WebLookup.Text; }
		}
		public string ZZWebOption	// value
		{
			// Read in Render as the column choice; see the three cases there.
			set { _WebOption.Text = value; }
			get { return _WebOption.Text; }
		}
		public Ixlelin.Framework.UI.WebPanels ZZPanels	// value
		{
			set { objWebPanels = value; }
			get { return objWebPanels; }
		}
		public string DbName	// control
		{
			// OnInit overwrites this with ZZGeneral.DbName(), so a value set earlier does not
			// survive OnInit.
			set { _DbName = value; }
			get { return _DbName; }
		}
		public string ZZLiveBlock	// control
		{
			// OnInit overwrites this from _XState.
			set { _ZZLiveBlock = value; }
			get { return _ZZLiveBlock; }
		}
		public string ZZLOGON_ID	// parameter
		{
			// OnInit overwrites this from the live block entry.
			set { _ZZLOGON_ID = value; }
			get { return _ZZLOGON_ID; }
		}
		public string ZZEventOpts	// parameter
		{
			set { _ZZEventOpts = value; }
			get { return _ZZEventOpts; }
		}
		public string ZZVIEW_STATUS_CODE	// parameter
		{
			// OnInit reads it from _XState and Render writes it back, to state, the window and the
			// grid.
			set { _ZZVIEW_STATUS_CODE = value; }
			get { return _ZZVIEW_STATUS_CODE; }
		}
		public string ZZVIEW_STAGEU_CODE	// parameter
		{
			set { _ZZVIEW_STAGEU_CODE = value; }
			get { return _ZZVIEW_STAGEU_CODE; }
		}
		public string ZZEventStatus	// parameter
		{
			set { _ZZEventStatus = value; }
			get { return _ZZEventStatus; }
		}
		public string ZZEventStage	// parameter
		{
			set { _ZZEventStage = value; }
			get { return _ZZEventStage; }
		}
		public string ZZEventArgs	// parameter
		{
			// OnInit fills it from state; Render hands it to the grid.
			set { _ZZEventArgs = value; }
			get { return _ZZEventArgs; }
		}
		public string LOGON_LANG	// parameter
		{
			// OnInit fills it from state or, when that is empty, from the live block, then hands
			// it to the window.
			set { _LOGON_LANG = value; }
			get { return _LOGON_LANG; }
		}
		public string ATVT_CODE	// parameter
		{
			set { _ATVT_CODE = value; }
			get { return _ATVT_CODE; }
		}
		public string DATA_STATUS_CODE	// parameter
		{
			set { _DATA_STATUS_CODE = value; }
			get { return _DATA_STATUS_CODE; }
		}
	}
}
