/*
 * Builds the screen's HTML page: the button bar, the paged result grid and the surrounding form,
 * with the script that posts events back. ZZBTNS collects button rows from configuration, and
 * Window shows only those whose view statuses include the current view. WebCellsPanel checks the
 * user's ACCESS right, runs the stored query through ZZSQLStatement and ZZQLite, and fills a Wxf
 * with each row plus its PK_DATA key, which Render then pages. Window.OnInit reads the posted
 * values into the parts added to it, and Render writes them back as hidden fields so the next post
 * carries the state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.UI
{
	public class WebBTNS
	{
		internal List<VContexts> Buttons = new List<VContexts>();
	}

	// The configured buttons of the BTNS_CODEs (';' list) of a class, for the data status; a button lists its view statuses.
	public class ZZBTNS
	{
		public ZZBTNS() { BTN_CLASS_CODE = ""; }

		public string BTNS_CODE { get; set; }
		public string UID_CODE { get; set; }
		public string BTN_CLASS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public StreamContext Trans { get; set; }
		public string DATA_STATUS_CODE { get; set; }
		public WebBTNS BTNS { get; private set; }

		public void Process()
		{
			BTNS = new WebBTNS();
			foreach (string code in BTNS_CODE.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// An empty BTN_CLASS_CODE means no class filter, and a button with an empty
				// DATA_STATUS appears in every data status; buttons come in BTNS_CODE list order,
				// then by ORDINAL.
				BTNS.Buttons.AddRange(ZZGeneral.Rows(Trans, "SELECT * FROM ZZBTNSTM WHERE BTNS_CODE = @p0 AND (@p1 = '' OR BTN_CLASS_CODE = @p1)"
					+ " AND (DATA_STATUS = '' OR DATA_STATUS = @p2) ORDER BY ORDINAL", code, BTN_CLASS_CODE, DATA_STATUS_CODE ?? ""));
			}
		}
	}

	public class dbToolbar : ZZBTNS
	{
		public WebBTNS XWebBTNS { get { return BTNS; } }
	}

	// The grid of query USQL_CODE, a page at a time; a click on a row posts RETRIEVE|PICKUP with its PK_DATA.
	public class WebCellsPanel
	{
		private List<string[]> _Clauses = new List<string[]>();
		private Wxf _Wxf = new Wxf();
		private string _ZZLiveBlock = "";

		public WebCellsPanel() { VIEW_STATUS = new VContexts(); Name = Pointer_Value = ""; }

		public string ZZMUKI_EDITION { get; set; }
		public string Name { get; set; }
		public string UID_CODE { get; set; }
		public string USQL_CODE { get; set; }
		public string STATUS_CODE { get; set; }
		public bool IsRender { get; set; }
		public string DbName { get; set; }
		public int PageSize { get; set; }
		public bool WxfLook_Up { get; set; }
		public VContexts VIEW_STATUS { get; set; }
		public StreamContext Trans { get; set; }
		public string VIEW_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public string ZZEventArgs { get; set; }
		public string Pointer_Value { get; set; }

		public void OnInit(HttpContext objHttpContext)
		{
			_ZZLiveBlock = objHttpContext.Request["ZZLiveBlock"] ?? "";
			// The page number comes back from the hidden "<Name>_PAGE" field that Render writes
			// and XPage sets.
			if (objHttpContext.Request[Name + "_PAGE"] != null)
				VIEW_STATUS["PAGE"] = objHttpContext.Request[Name + "_PAGE"];
		}

		public void AddXWhereClause(string kind, string columns, string data) { _Clauses.Add(new string[] { kind, columns, data }); }

		public void Process()
		{
			ZZDocsPermission permission = new ZZDocsPermission();
			permission.Trans = Trans;
			// Without the ACCESS right the grid is left empty, and Render then shows one page with
			// no rows.
			if (!permission.AccessRight(UID_CODE, XLiveManagement.Session(Trans, _ZZLiveBlock)["LOGON_ID"], "ACCESS"))
				return;
			ZZSQLStatement statement = new ZZSQLStatement();
			statement.Trans = Trans;
			statement.UID_CODE = UID_CODE;
			statement.ZZLiveBlock = _ZZLiveBlock;
			statement.Process(USQL_CODE);
			// Clauses buffered by AddXWhereClause are applied before Make, since Make reads the
			// terms only once.
			_Clauses.ForEach(clause => statement.oZZQLite.AddXWhereClause(clause[0], clause[1], clause[2]));
			statement.oZZQLite.Make();
			ZZCOLUMN key = new ZZCOLUMN();
			key.Trans = Trans;
			// Key columns are the mapped columns that SQLite reports as part of the primary key.
			List<AttributeMapping> keys = statement.oZZQLite.AttributeMappings.FindAll(mapping => { key.getDefault(mapping.TableName, mapping.ColumnName); return key.PK_COLUMN_BIT; });
			_Wxf.XDeclareStart();
			statement.oZZQLite.AttributeMappings.ForEach(_Wxf.XDeclare);
			_Wxf.XDeclareFinal();
			foreach (DataRow row in Trans.Query(statement.oZZQLite.SQLStatement).Rows)
			{
				_Wxf.AddNew();
				_Wxf.Columns.ForEach(column => _Wxf[column] = row[column]);
				// Each key becomes Base64 of "COLUMN=value", joined by '|': key ID with value 7
				// gives "SUQ9Nw==". Spliter with '|', '=' and DecodeBase64 reads it back.
				_Wxf.PK_DATA = string.Join("|", keys.ConvertAll(mapping => ZZGeneral.Base64Encoder(mapping.ColumnName + "=" + row[mapping.Name])));
				_Wxf.Update();
			}
		}

		internal void Render(HtmlTextWriter w)
		{
			// Rounds up: 23 rows at PageSize 10 give 3 pages; no rows still give 1 page.
			int pages = Math.Max(1, (_Wxf.Rows.Count + PageSize - 1) / PageSize);
			// Clamps the posted page into 1..pages, so 5 of 3 shows page 3 and a blank or 0 shows
			// page 1; the clamped value is stored back.
			int page = Math.Min(Math.Max(1, VIEW_STATUS.getInteger("PAGE")), pages);
			VIEW_STATUS["PAGE"] = page.ToString();
			w.Write("<input type=\"hidden\" name=\"{0}_PAGE\" value=\"{1}\" /><table class=\"wxf\" id=\"{0}\"><tr>", Name, page);
			_Wxf.Columns.ForEach(column => w.Write("<th>{0}</th>", HttpUtility.HtmlEncode(column)));
			w.Write("</tr>");
			foreach (VContexts row in _Wxf.Rows.Skip((page - 1) * PageSize).Take(PageSize))
			{
				// The row whose PK_DATA equals Pointer_Value is marked with class "pointer"; the
				// key is JavaScript-encoded because it is placed inside a quoted script string.
				w.Write("<tr{0} onclick=\"XPost('RETRIEVE|PICKUP','VIEW','{1}')\">", row["PK_DATA"] == Pointer_Value ? " class=\"pointer\"" : "", HttpUtility.JavaScriptStringEncode(row["PK_DATA"]));
				_Wxf.Columns.ForEach(column => w.Write("<td>{0}</td>", HttpUtility.HtmlEncode(row[column])));
				w.Write("</tr>");
			}
			w.Write("</table><div class=\"pages\">");
			for (int i = 1; i <= pages; i++)
				w.Write(i == page ? " <b>{0}</b>" : " <a href=\"#\" onclick=\"XPage('{1}',{0});return false;\">{0}</a>", i, Name);
			w.Write("</div>");
		}
	}

	// Writes the screen as one HTML page: a form that posts back to the same address.
	public class Window
	{
		/// <summary>
		/// These fields are cleared before writing, so a later post carries only what the script
		/// puts into them.
		/// </summary>
		private static readonly string[] EVENT_FIELDS = { "ZZEventArgs", "ZZEventOpts", "ZZEventStatus", "ZZEventStage" };
		/// <summary>
		/// XPost fills the event fields of the first form and submits it; RefreshData shows in the
		/// "&lt;id&gt;_XREF" element the entry of window[k][u] for the input's value; on load every
		/// input with an onblur handler runs it once.
		/// </summary>
		private const string SCRIPT = @"var XREF={};
function XPost(a,s,o){var f=document.forms[0];f.ZZEventArgs.value=a;f.ZZEventStatus.value=s||'';f.ZZEventOpts.value=o||'';f.submit();}
function XPage(n,p){document.forms[0][n+'_PAGE'].value=p;XPost('RETRIEVE|ACTIVETAB','VIEW');}
function RefreshData(u,k,id){var m=window[k][u]||{};document.getElementById(id+'_XREF').textContent=m[document.getElementById(id).value]||'';}
window.onload=function(){document.querySelectorAll('input[onblur]').forEach(function(e){e.onblur();});};";
		private WebPanels _Panels;
		private WebLookup _Lookup;
		private XForm _Form;
		private WebCellsPanel _Grid;
		private WebBTNS _Buttons = new WebBTNS();
		private HttpRequest _Request;

		public StreamContext Trans { get; set; }
		public string ZZLiveBlock { get; set; }
		public string LOGON_LANG { get; set; }
		public string DbName { get; set; }
		public string VIEW_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public string UID_CODE { get; set; }
		public string Template { get; set; }
		public XStatus WindowsStatus { get; set; }
		public List<LogisticException> Exceptions { get; set; }

		public void AddPanels(WebPanels panels) { _Panels = panels; }
		public void AddLookUp(WebLookup lookup) { _Lookup = lookup; }
		public void AddWebForm(XForm form) { _Form = form; }
		public void AddWxfPanel(WebCellsPanel grid) { _Grid = grid; }
		public void AddToolBar(WebBTNS buttons) { _Buttons = buttons; }

		// Reads the posted values into the controls, the lookup, its option and the panels.
		public void OnInit(HttpContext objHttpContext)
		{
			// AddWebForm, AddLookUp and AddPanels must have been called first, since the form,
			// lookup and panels are read here; an absent field keeps the current text through ??.
			_Request = objHttpContext.Request;
			_Form.Read(_Request);
			_Lookup.Text = _Request["Txt_Quick_Data"] ?? _Lookup.Text;
			_Lookup.XWebOption.Text = _Request[_Lookup.XWebOption.Name] ?? _Lookup.XWebOption.Text;
			// Posted panel values overwrite those already set, and names not posted are kept.
			foreach (KeyValuePair<string, string> pair in VContexts.Decode(_Request["ZZPanels"]).Values)
				_Panels.Values[pair.Key] = pair.Value;
		}

		public void Render(HtmlTextWriter w)
		{
			// An empty view status is shown and matched as "VIEW".
			string view = VIEW_STATUS_CODE == "" ? "VIEW" : VIEW_STATUS_CODE;
			// Doubled braces are needed because the text is a format string; single braces would
			// be taken as placeholders.
			w.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>{0}</title><style>th{{text-align:left}} .exceptions{{color:#b00}} "
				+ ".pointer{{background:#ffd}} .wxf tr{{cursor:pointer}} .compulsory{{color:#b00}}</style><script>{1}</script></head><body>",
				HttpUtility.HtmlEncode(UID_CODE + " " + _Panels.Caption), SCRIPT);
			w.Write("<form method=\"post\" action=\"{0}\"><div class=\"tabs\"><a href=\"#\" onclick=\"XPost('RETRIEVE|ACTIVETAB','VIEW');return false;\">{1}</a> [{2}]</div>",
				HttpUtility.HtmlAttributeEncode(_Request.RawUrl), HttpUtility.HtmlEncode(_Panels.Caption), HttpUtility.HtmlEncode(view));
			_Lookup.Render(w);
			w.Write("<div class=\"toolbar\">");
			// A button appears only when its ';' VIEW_STATUS list contains the current view.
			foreach (VContexts button in _Buttons.Buttons.Where(b => b["VIEW_STATUS"].Split(';').Contains(view)))
			{
				w.Write("<button type=\"button\" onclick=\"XPost('{0}','{1}')\">{2}</button>", HttpUtility.JavaScriptStringEncode(button["EVENT_ARGS"]),
					HttpUtility.JavaScriptStringEncode(button["EVENT_STATUS"]), HttpUtility.HtmlEncode(button["CAPTION"]));
			}
			w.Write("</div><ul class=\"exceptions\">");
			// Exceptions must be set, even to an empty list, before Render.
			foreach (LogisticException exception in Exceptions)
				w.Write("<li>{0}: {1} {2}</li>", HttpUtility.HtmlEncode(exception.Name), HttpUtility.HtmlEncode(exception.Logistic), HttpUtility.HtmlEncode(exception.Refx));
			w.Write("</ul>");
			_Form.Render(w, VIEW_STATUS_CODE, Trans);
			if (_Grid != null)
				_Grid.Render(w);
			// Set before the loop below, so every post from this page carries IsPostBack "1" and
			// empty event fields.
			WindowsStatus["IsPostBack"] = "1";
			foreach (string name in EVENT_FIELDS)
				WindowsStatus[name] = "";
			foreach (KeyValuePair<string, string> pair in WindowsStatus.Values.Values)
				w.Write("<input type=\"hidden\" name=\"{0}\" value=\"{1}\" />", HttpUtility.HtmlAttributeEncode(pair.Key), HttpUtility.HtmlAttributeEncode(pair.Value));
			// All panel values travel in one encoded field, which OnInit decodes on the next post.
			w.Write("<input type=\"hidden\" name=\"ZZPanels\" value=\"{0}\" /></form></body></html>", HttpUtility.HtmlAttributeEncode(_Panels.Values.Encode()));
		}
	}
}
