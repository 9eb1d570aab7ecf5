using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using Ixlelin.UserPanel;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixlelin.Tests
{
	// Each test gets its own database made from schema.sql, and drives the screen as the start page does.
	public abstract class Screen : IDisposable
	{
		/// <summary>
		/// Sent as ZZLiveBlock on every request. A value not among the known live blocks is refused
		/// everything (see UnknownLiveBlockIsRefusedEverything).
		/// </summary>
		protected const string ADMIN = "LB-ADMIN-7F3A9C";
		protected const string CLERK = "LB-CLERK-2C9D41";
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own folder and its own
		/// database file.
		/// </summary>
		private readonly string _Dir = Path.Combine(Path.GetTempPath(), "ixlelin-" + Guid.NewGuid().ToString("N"));

		// Outside a web host, System.Web under Mono swaps in a configuration system that needs the host: put App.config's back.
		static Screen()
		{
			// Read the client configuration before the throwaway request below triggers the swap.
			// Put it back only after that request, or the swap wins.
			FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
			object client = system.GetValue(null);
			new HttpRequest("", "http://127.0.0.1/", "");
			system.SetValue(null, client);
		}

		protected Screen()
		{
			Directory.CreateDirectory(_Dir);
			// Connection strings using |DataDirectory| now resolve into this test's folder.
			AppDomain.CurrentDomain.SetData("DataDirectory", _Dir);
			// The whole script runs as one command. SQLite creates ixlelin.db on first open.
			Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
		}

		/// <summary>
		/// Recursive delete, so the database file goes with the folder.
		/// </summary>
		public void Dispose() { Directory.Delete(_Dir, true); }

		protected string Sql(string sql)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(_Dir, "ixlelin.db")))
			{
				connection.Open();
				using (SqliteCommand command = new SqliteCommand(sql, connection))
					return Convert.ToString(command.ExecuteScalar());
			}
		}

		// One request to the screen: name/value pairs, as a post would carry them.
		protected string Page(string liveBlock, params string[] pairs)
		{
			NameValueCollection values = new NameValueCollection();
			// Pairs are read two at a time, so an odd count throws. Set lets a later pair replace
			// an earlier one of the same name, which is how Post's extra pairs override its
			// defaults.
			for (int i = 0; i < pairs.Length; i += 2)
				values.Set(pairs[i], pairs[i + 1]);
			// Names go into the query as written; only the values are URL-encoded.
			StringBuilder query = new StringBuilder("ZZLiveBlock=" + liveBlock);
			foreach (string name in values)
				query.Append("&" + name + "=" + HttpUtility.UrlEncode(values[name]));
			HttpContext context = new HttpContext(new HttpRequest("", "http://127.0.0.1/UID02204A.aspx", query.ToString()), new HttpResponse(new StringWriter()));
			HttpContext.Current = context;
			UID02204AUI ui = new UID02204AUI();
			// Init, then Process, then Render, in the order the start page uses.
			ui.OnInit(context);
			ui.Process();
			StringWriter html = new StringWriter();
			ui.Render(new HtmlTextWriter(html));
			return html.ToString();
		}

		// A post of an event from the screen showing a voucher.
		protected string Post(string liveBlock, string eventArgs, string voucher, params string[] pairs)
		{
			// A voucher viewed in VIEW status for C001, type GLV, status Draft. Any of these can
			// be overridden through pairs.
			string[] all = { "IsPostBack", "1", "ZZEventArgs", eventArgs, "ZZEventStatus", "VIEW", "Txt_VORHDTM_VO_NO", voucher,
				"Txt_VORHDTM_COMP_CODE", "C001", "Txt_VORHDTM_ODTP_CODE", "GLV", "Txt_VORHDTM_ODTP_STATUS", "Draft" };
			string[] request = new string[all.Length + pairs.Length];
			all.CopyTo(request, 0);
			pairs.CopyTo(request, all.Length);
			return Page(liveBlock, request);
		}

		// The value written for a field, found by its id or name attribute.
		static string Value(string html, string field)
		{
			string marker = field + " value=\"";
			// The value runs to the next double quote, so it comes back still HTML-encoded.
			int at = html.IndexOf(marker) + marker.Length;
			return html.Substring(at, html.IndexOf('"', at) - at);
		}

		protected static string Shown(string html)
		{
			return Value(html, "id=\"Txt_VORHDTM_VO_NO\"");
		}

		protected static string Grid(string html)
		{
			// Everything from the grid table to the end of the page counts as grid. A page without
			// that table throws.
			return html.Substring(html.IndexOf("<table class=\"wxf\""));
		}

		protected static string Panels(string html)
		{
			// The page carries ZZPanels HTML-encoded. Decoding it lets the value be posted back as
			// a browser would send it.
			return HttpUtility.HtmlDecode(Value(html, "name=\"ZZPanels\""));
		}

		protected static string Key(string voucher)
		{
			// For example, "GLV000000003" becomes Base64 of "VO_NO=GLV000000003", the same form as
			// a grid row's PK_DATA.
			return Convert.ToBase64String(Encoding.UTF8.GetBytes("VO_NO=" + voucher));
		}
	}
}
