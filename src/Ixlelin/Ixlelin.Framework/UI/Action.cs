/*
 * Holds the per-request state of a screen: the page action that routes a posted event code to its
 * handler, the window state read from the request and written back, and the panel values kept in
 * one hidden field. BaseAction.Process splits ZZEventArgs on '|' and calls the matching virtual
 * handler, with anything unknown going to OnUserDef. XStatus caches request values on first read
 * so later sets replace them, and WebPanels stores nested rows as encoded strings under "uid|key".
 */
using System.Web;
using System.Web.UI;
using Dot.StreamObject;

namespace Ixlelin.Framework.UI
{
	// A screen's page action: Process dispatches ZZEventArgs "ACTION|CODE" to the handlers.
	public class BaseAction
	{
		public StreamContext Trans { get; set; }
		public string DbName { get; set; }
		public string ZZEventArgs { get; set; }
		public string ZZVIEW_STATUS_CODE { get; set; }

		public virtual void OnInit(HttpContext objHttpContext) { }
		public virtual void Render(HtmlTextWriter objTextWriter) { }
		public virtual void OnRetrieve(string cDefined_Code) { }
		public virtual void OnDefault() { }
		public virtual void OnAddNew() { }
		public virtual void OnUpdate() { }
		public virtual void OnDelete() { }
		public virtual void OnUserDef(string cAction_Code, string cDefined_Code) { }

		public virtual void Process()
		{
			// "RETRIEVE|PICKUP" calls OnRetrieve("PICKUP"), a first load with no event calls
			// OnRetrieve(""), and "APPROVE|X" goes to OnUserDef("APPROVE", "X"); a null event is
			// read as "".
			string[] parts = (ZZEventArgs ?? "").Split('|');
			string code = parts.Length > 1 ? parts[1] : "";
			switch (parts[0])
			{
				case "":
				case "RETRIEVE": OnRetrieve(code); break;
				case "DEFAULT": OnDefault(); break;
				case "ADDNEW": OnAddNew(); break;
				case "UPDATE": OnUpdate(); break;
				case "DELETE": OnDelete(); break;
				default: OnUserDef(parts[0], code); break;
			}
		}
	}

	// The window's state: the request's values, written back as hidden fields.
	public class XStatus
	{
		private HttpRequest _Request;
		internal VContexts Values = new VContexts();

		public void OnInit(HttpContext objHttpContext) { _Request = objHttpContext.Request; }

		public string this[string name]
		{
			get
			{
				// The first read copies the request's value, stored as "" when absent or before
				// OnInit, and later reads return the cached or set value.
				if (!Values.Values.ContainsKey(name))
					Values[name] = _Request == null ? "" : _Request[name];
				return Values[name];
			}
			set { Values[name] = value; }
		}
	}

	// Named values of the screen's panels; their state travels in one hidden field.
	public class WebPanels
	{
		internal VContexts Values = new VContexts();
		internal string UID_CODE = "";
		internal string Caption = "";

		public string this[string uid, string key]
		{
			// Both parts share one VContexts under the key "uid|key", so an absent key reads as
			// "".
			get { return Values[uid + "|" + key]; }
			set { Values[uid + "|" + key] = value; }
		}

		/// <summary>
		/// A whole row is stored encoded in one value, and getVContexts decodes it back.
		/// </summary>
		public void setValue(string uid, string key, VContexts value) { this[uid, key] = value.Encode(); }

		public VContexts getVContexts(string uid, string key) { return VContexts.Decode(this[uid, key]); }
	}

	// The screen's own panel; its tab posts RETRIEVE|ACTIVETAB.
	public class dbTab
	{
		public string UID_CODE { get; set; }
		public StreamContext Trans { get; set; }
		public WebPanels Panels { get; private set; }

		public void Create()
		{
			Panels = new WebPanels();
			Panels.UID_CODE = UID_CODE;
			// The caption is the ZZCAPTTM row whose LABEL_ID equals the screen's UID_CODE, or ""
			// when none exists.
			Panels.Caption = ZZGeneral.Row(Trans, "SELECT CAPTION FROM ZZCAPTTM WHERE UID_CODE = @p0 AND LABEL_ID = @p0", UID_CODE)["CAPTION"];
		}
	}
}
