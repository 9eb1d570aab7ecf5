/*
 * Renders a data-entry screen as HTML. Fields are added to an XForm, which sorts them by Index,
 * lays them out in table rows and cells, and makes each one editable or not from its STATUS_CODE
 * and the view passed to Render. Read copies posted values back by Name and AddXDepend overrides
 * STATUS_CODE, so both have to run before Render. A text box with a WebBrowser runs that browser's
 * query on the StreamContext to offer a datalist of codes, and WebLookup draws a WebOption beside
 * a quick-search box.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.UI
{
	/// <summary>
	/// Base of every form field. The constructor sets the strings to "" so the renderers can
	/// compare them with "" without null checks, and sets COLSPAN and ROWSPAN to 1 because XForm
	/// writes them straight into the td attributes.
	/// </summary>
	public abstract class AComponent
	{
		public string Name { get; set; }
		public string Text { get; set; }
		public string Caption { get; set; }
		public int Length { get; set; }
		public int Height { get; set; }
		public int Decimal_Point { get; set; }
		// "" editable while adding or editing, ADDNEW only while adding, VIEW never, HIDDEN a hidden field.
		public string STATUS_CODE { get; set; }
		public bool Compulsory { get; set; }
		public int COLSPAN { get; set; }
		public int ROWSPAN { get; set; }
		public int Index { get; set; }
		public bool NEW_LINE { get; set; }
		public bool NEW_CELL { get; set; }
		public bool LINE_REVEAL { get; set; }
		public string OnBlurEvents { get; set; }

		protected AComponent()
		{
			Name = Text = Caption = STATUS_CODE = OnBlurEvents = "";
			COLSPAN = ROWSPAN = 1;
		}

		internal abstract void Render(HtmlTextWriter w, bool editable, StreamContext trans);

		/// <summary>
		/// Writes Text under Name as a hidden input, so Read finds the value again on the next
		/// post. WebHideBox, WebCheckBox and the HIDDEN fields of XForm all rely on it.
		/// </summary>
		internal void Hidden(HtmlTextWriter w)
		{
			w.Write("<input type=\"hidden\" name=\"{0}\" id=\"{0}\" value=\"{1}\" />", Name, HttpUtility.HtmlAttributeEncode(Text));
		}
	}

	public class WebTextBox : AComponent
	{
		public WebBrowser Browser { get; set; }
		public string UGET_CODE { get; set; }

		/// <summary>
		/// A field that is not editable gets readonly rather than disabled, so the browser still
		/// posts its value. Length 8 gives size="8" maxlength="8", and a Length of 0 or less writes
		/// neither. With a Browser, list points at the datalist Name_list, which is written right
		/// after the input.
		/// </summary>
		internal override void Render(HtmlTextWriter w, bool editable, StreamContext trans)
		{
			w.Write("<input type=\"text\" name=\"{0}\" id=\"{0}\" value=\"{1}\"", Name, HttpUtility.HtmlAttributeEncode(Text));
			if (Length > 0)
				w.Write(" size=\"{0}\" maxlength=\"{0}\"", Length);
			if (!editable)
				w.Write(" readonly=\"readonly\"");
			if (OnBlurEvents != "")
				w.Write(" onblur=\"{0}\"", HttpUtility.HtmlAttributeEncode(OnBlurEvents));
			if (Browser != null)
				w.Write(" list=\"{0}_list\"", Name);
			w.Write(" />");
			if (Browser != null)
				Browser.Render(w, Name, trans);
		}
	}

	public class WebDateBox : WebTextBox { }

	public class WebFloatBox : WebTextBox { }

	public class WebCheckBox : AComponent
	{
		/// <summary>
		/// The value travels in the hidden input. The visible box has no name and only copies its
		/// state into that input on click. Any casing of "true" checks the box and becomes "True";
		/// anything else, "" included, becomes "False". Disabling affects only the visible box, so
		/// the value still posts.
		/// </summary>
		internal override void Render(HtmlTextWriter w, bool editable, StreamContext trans)
		{
			bool on = Text.ToUpperInvariant() == "TRUE";
			Text = on ? "True" : "False";
			Hidden(w);
			w.Write("<input type=\"checkbox\" onclick=\"document.getElementById('{0}').value=this.checked?'True':'False'\"{1}{2} />",
				Name, on ? " checked=\"checked\"" : "", editable ? "" : " disabled=\"disabled\"");
		}
	}

	public class WebCaption : AComponent
	{
		internal override void Render(HtmlTextWriter w, bool editable, StreamContext trans)
		{
			w.Write("<span id=\"{0}\">{1}</span>", Name, HttpUtility.HtmlEncode(Text));
		}
	}

	public class WebHideBox : AComponent
	{
		internal override void Render(HtmlTextWriter w, bool editable, StreamContext trans) { Hidden(w); }
	}

	// The codes of query UGET_CODE's ACTIVE_FIELD column that a text box offers, with the rest of their row for RefreshData.
	public class WebBrowser
	{
		public string UGET_CODE { get; set; }
		public string Data_Viewer { get; set; }
		public string ACTIVE_FIELD { get; set; }

		/// <summary>
		/// Finds ACTIVE_FIELD, given as "TABLE.COLUMN", among the query's attribute mappings and
		/// uses that position as the column index of each result row. If no mapping matches, active
		/// is -1 and the row indexer throws on the first row.
		/// </summary>
		internal void Render(HtmlTextWriter w, string field, StreamContext trans)
		{
			ZZSQLStatement statement = new ZZSQLStatement();
			statement.Trans = trans;
			statement.Process(UGET_CODE);
			statement.oZZQLite.Make();
			int active = statement.oZZQLite.AttributeMappings.FindIndex(m => m.TableName + "." + m.ColumnName == ACTIVE_FIELD);
			w.Write("<span id=\"{0}_XREF\" class=\"xref\"></span><datalist id=\"{0}_list\">", field);
			List<string> refs = new List<string>();
			foreach (DataRow row in trans.Query(statement.oZZQLite.SQLStatement).Rows)
			{
				string code = row[active].ToString();
				// The row's other values are joined by spaces. A two-column row with code C002 at
				// position 0 gives an option C002 showing the other column, and the pair
				// 'C002':'that value' in XREF under UGET_CODE.
				string rest = string.Join(" ", row.ItemArray.Where((value, i) => i != active));
				w.Write("<option value=\"{0}\">{1}</option>", HttpUtility.HtmlAttributeEncode(code), HttpUtility.HtmlEncode(rest));
				refs.Add("'" + HttpUtility.JavaScriptStringEncode(code) + "':'" + HttpUtility.JavaScriptStringEncode(rest) + "'");
			}
			w.Write("</datalist><script>XREF['{0}']={{{1}}};</script>", HttpUtility.JavaScriptStringEncode(UGET_CODE), string.Join(",", refs));
		}
	}

	// The form: controls laid out by Index, NEW_LINE, NEW_CELL, COLSPAN and ROWSPAN, and the record-information block.
	public class XForm
	{
		private List<AComponent> _Objects = new List<AComponent>();
		private List<AComponent> _Auths = new List<AComponent>();

		public string UID_CODE { get; set; }
		public string DbName { get; set; }

		public void AddObject(AComponent component) { _Objects.Add(component); }

		public void AuthObject(AComponent component) { _Auths.Add(component); }

		public void AddXDepend(VContexts depends)
		{
			foreach (AComponent component in _Objects)
			{
				if (depends.Values.ContainsKey(component.Name))
					component.STATUS_CODE = depends[component.Name];
			}
		}

		/// <summary>
		/// A field whose Name is absent from the request keeps its Text. HttpRequest's indexer also
		/// searches the query string, cookies and server variables.
		/// </summary>
		internal void Read(HttpRequest request)
		{
			foreach (AComponent component in _Objects)
			{
				if (request[component.Name] != null)
					component.Text = request[component.Name];
			}
		}

		/// <summary>
		/// row and cell tell whether a tr and a td are open. Take fields A, B with NEW_CELL, and C
		/// with NEW_LINE. They give a tr with A's th and td, then a closing td and B's th and td,
		/// then closing td and tr, and a new tr with C's th and td. A field with neither flag joins
		/// the open cell, and its Caption is not written.
		/// </summary>
		internal void Render(HtmlTextWriter w, string view, StreamContext trans)
		{
			w.Write("<table class=\"xform\">");
			List<AComponent> hidden = new List<AComponent>();
			bool row = false, cell = false;
			foreach (AComponent component in _Objects.OrderBy(c => c.Index))
			{
				if (component.STATUS_CODE == "HIDDEN")
				{
					hidden.Add(component);
					continue;
				}
				if (component.NEW_LINE || !row)
				{
					w.Write((cell ? "</td>" : "") + (row ? "</tr>" : "") + "<tr>");
					row = true;
					cell = false;
				}
				if (component.NEW_CELL || !cell)
				{
					w.Write("{0}<th>{1}{2}</th><td colspan=\"{3}\" rowspan=\"{4}\">", cell ? "</td>" : "", HttpUtility.HtmlEncode(component.Caption),
						component.Compulsory ? " <b class=\"compulsory\">*</b>" : "", component.COLSPAN, component.ROWSPAN);
					cell = true;
				}
				// A STATUS_CODE of "" is editable in ADDNEW and EDIT, "ADDNEW" only in ADDNEW, and
				// any other value never. So in EDIT a key field marked ADDNEW renders readonly.
				bool editable = component.STATUS_CODE == "" ? view == "ADDNEW" || view == "EDIT" : component.STATUS_CODE == "ADDNEW" && view == "ADDNEW";
				component.Render(w, editable, trans);
			}
			w.Write((cell ? "</td>" : "") + (row ? "</tr>" : "") + "</table>");
			hidden.ForEach(component => component.Hidden(w));
			w.Write("<fieldset class=\"auth\"><legend>Record information</legend><table><tr>");
			foreach (AComponent component in _Auths)
			{
				// The block opens with a row already started, so NEW_LINE on the first field
				// leaves an empty row before it.
				w.Write("{0}<th>{1}</th><td>", component.NEW_LINE ? "</tr><tr>" : "", HttpUtility.HtmlEncode(component.Caption));
				component.Render(w, false, trans);
				w.Write("</td>");
			}
			w.Write("</tr></table></fieldset>");
		}
	}

	public class WebOption
	{
		private List<KeyValuePair<string, string>> _Items = new List<KeyValuePair<string, string>>();

		public WebOption() { Name = Text = STATUS_CODE = VIEW_STATUS_CODE = VIEW_STAGEU_CODE = ""; }

		public string Name { get; set; }
		public string Text { get; set; }
		public string STATUS_CODE { get; set; }
		public string VIEW_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }

		public void Add(string key, string caption) { _Items.Add(new KeyValuePair<string, string>(key, caption)); }

		internal void Render(HtmlTextWriter w)
		{
			if (VIEW_STAGEU_CODE == "HIDDEN")
			{
				// Falls back to the first item's key when Text is "", so a value is posted
				// whenever items exist. With no items, the empty Text is written.
				w.Write("<input type=\"hidden\" name=\"{0}\" value=\"{1}\" />", Name, HttpUtility.HtmlAttributeEncode(Text != "" || _Items.Count == 0 ? Text : _Items[0].Key));
				return;
			}
			w.Write("<select name=\"{0}\">", Name);
			foreach (KeyValuePair<string, string> item in _Items)
				w.Write("<option value=\"{0}\"{1}>{2}</option>", HttpUtility.HtmlAttributeEncode(item.Key), item.Key == Text ? " selected=\"selected\"" : "", HttpUtility.HtmlEncode(item.Value));
			w.Write("</select>");
		}
	}

	// The quick lookup: its button posts RETRIEVE|LOOKUP.
	public class WebLookup
	{
		public WebLookup() { Text = ""; }

		public string UGET_CODE { get; set; }
		public StreamContext Trans { get; set; }
		public string DbName { get; set; }
		public WebOption XWebOption { get; set; }
		public string Text { get; set; }

		internal void Render(HtmlTextWriter w)
		{
			w.Write("<div class=\"lookup\">");
			XWebOption.Render(w);
			w.Write("<input type=\"text\" name=\"Txt_Quick_Data\" value=\"{0}\" /><button type=\"button\" onclick=\"XPost('RETRIEVE|LOOKUP','VIEW')\">Lookup</button></div>",
				HttpUtility.HtmlAttributeEncode(Text));
		}
	}
}
