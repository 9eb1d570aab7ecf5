/*
 * Runs each action of the voucher screen through helpers inherited from Screen and checks the
 * returned HTML and the rows read back with Sql. Post is called with a user, an action such as
 * RETRIEVE|NEXT, the voucher number in view, and then name/value pairs. Shown, Grid and Key pick
 * out the voucher shown, the grid and a grid row's key. The assertions expect vouchers
 * GLV000000001 to GLV000000004 at the start of each test.
 */
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.UserPanel;
using Xunit;

namespace Ixlelin.Tests
{
	// One test for each action of the screen, driven through UID02204AUI as the start page drives it.
	public class ActionTests : Screen
	{
		/// <summary>
		/// Touches every block of the page: the compulsory star XForm adds after a caption, the
		/// quick-search box, the toolbar, the record information, the grid, and the XREF entry
		/// WebBrowser writes for company C002. A lnk_VORHDTM_VO_NO value opens that voucher, here
		/// one carrying right 90.
		/// </summary>
		[Fact]
		public void OpenShowsTheFormLookupToolbarGridAndTheFirstOrLinkedVoucher()
		{
			string html = Page(ADMIN);
			Assert.Equal("GLV000000001", Shown(html));
			Assert.Contains("<th>Voucher no.</th>", html);
			Assert.Contains("Company <b class=\"compulsory\">*</b>", html);
			Assert.Contains("name=\"Txt_Quick_Data\"", html);
			Assert.Contains("XPost('RETRIEVE|NEXT','VIEW')", html);
			Assert.Contains("Security code 1", html);
			Assert.Contains("<td>GLV000000004</td>", Grid(html));
			Assert.Contains("'C002':'Ixlelin Branch'", html);
			html = Page(ADMIN, "lnk_VORHDTM_VO_NO", "GLV000000003");
			Assert.Equal("GLV000000003", Shown(html));
			Assert.Contains("USECURITY_RIGHT\">90<", html);
		}

		/// <summary>
		/// NEXT and PREV step one voucher from the one in view, while FIRST and LAST ignore it.
		/// CANCEL from an unsaved ADDNEW with no number falls back to the first voucher.
		/// </summary>
		[Fact]
		public void BrowseMovesThroughTheVouchers()
		{
			Assert.Equal("GLV000000002", Shown(Post(ADMIN, "RETRIEVE|NEXT", "GLV000000001")));
			Assert.Equal("GLV000000002", Shown(Post(ADMIN, "RETRIEVE|PREV", "GLV000000003")));
			Assert.Equal("GLV000000004", Shown(Post(ADMIN, "RETRIEVE|LAST", "GLV000000001")));
			Assert.Equal("GLV000000001", Shown(Post(ADMIN, "RETRIEVE|FIRST", "GLV000000003")));
			Assert.Equal("GLV000000001", Shown(Post(ADMIN, "RETRIEVE|CANCEL", "", "ZZVIEW_STATUS_CODE", "ADDNEW")));
		}

		/// <summary>
		/// "003" over any column finds GLV000000003 and narrows the grid, and ODTP_STATUS Posted
		/// finds GLV000000002. An empty field choice comes back as ZZLOOKUP_ANY_COLUMN, and
		/// switching tabs with the posted panels keeps the looked-up voucher in view.
		/// </summary>
		[Fact]
		public void LookUpByAnyColumnOrOneColumnFiltersTheGridToo()
		{
			string html = Post(ADMIN, "RETRIEVE|LOOKUP", "GLV000000001", "Txt_Quick_Field", "ZZLOOKUP_ANY_COLUMN", "Txt_Quick_Data", "003");
			Assert.Equal("GLV000000003", Shown(html));
			Assert.Contains("<td>GLV000000003</td>", Grid(html));
			Assert.DoesNotContain("<td>GLV000000001</td>", Grid(html));
			html = Post(ADMIN, "RETRIEVE|LOOKUP", "GLV000000001", "Txt_Quick_Field", "VORHDTM.ODTP_STATUS", "Txt_Quick_Data", "Posted");
			Assert.Equal("GLV000000002", Shown(html));
			Assert.DoesNotContain("<td>GLV000000003</td>", Grid(html));
			Assert.Contains("name=\"Txt_Quick_Field\" value=\"VORHDTM.ODTP_STATUS\"", html);
			html = Post(ADMIN, "RETRIEVE|LOOKUP", "GLV000000001", "Txt_Quick_Field", "", "Txt_Quick_Data", "GLV000000003");
			html = Post(ADMIN, "RETRIEVE|ACTIVETAB", "GLV000000001", "ZZPanels", Panels(html));
			Assert.Equal("GLV000000003", Shown(html));
			Assert.Contains("name=\"Txt_Quick_Field\" value=\"ZZLOOKUP_ANY_COLUMN\"", html);
		}

		/// <summary>
		/// i from 10 to 29 adds GLV000000010 to GLV000000029, giving 24 vouchers in all. Page 2
		/// then holds GLV000000028 but not GLV000000001, while the picked voucher stays in view.
		/// </summary>
		[Fact]
		public void PickFromTheGridPageItAndComeBackByTheTab()
		{
			string html = Post(ADMIN, "RETRIEVE|PICKUP", "GLV000000001", "ZZEventOpts", Key("GLV000000003"));
			Assert.Equal("GLV000000003", Shown(html));
			Assert.Contains("class=\"pointer\" onclick=\"XPost('RETRIEVE|PICKUP','VIEW','" + Key("GLV000000003") + "')", html);
			for (int i = 10; i < 30; i++)
				Sql("INSERT INTO VORHDTM (VO_NO, ODTP_STATUS, COMP_CODE, ODTP_CODE) VALUES ('GLV0000000" + i + "', 'Draft', 'C001', 'GLV')");
			html = Post(ADMIN, "RETRIEVE|ACTIVETAB", "GLV000000001", "Wxf_PAGE", "2", "ZZPanels", Panels(html));
			Assert.Equal("GLV000000003", Shown(html));
			Assert.Contains("<td>GLV000000028</td>", Grid(html));
			Assert.DoesNotContain("<td>GLV000000001</td>", Grid(html));
		}

		/// <summary>
		/// Empty company and status fields still come back as C001 and Draft. The page shows no
		/// number, an editable company box and a toolbar offering ADDNEW|.
		/// </summary>
		[Fact]
		public void NewShowsTheConfiguredDefaults()
		{
			string html = Post(ADMIN, "DEFAULT|", "GLV000000002", "ZZEventStatus", "ADDNEW", "Txt_VORHDTM_COMP_CODE", "", "Txt_VORHDTM_ODTP_STATUS", "");
			Assert.Equal("", Shown(html));
			Assert.Contains("id=\"Txt_VORHDTM_COMP_CODE\" value=\"C001\" size=\"8\" maxlength=\"8\" onblur", html);
			Assert.Contains("value=\"Draft\"", html);
			Assert.Contains("XPost('ADDNEW|','VIEW')", html);
		}

		/// <summary>
		/// The posted status Posted is saved as Draft. The number continues from 4 to GLV000000005
		/// and LAST_NO becomes 5. The row is stamped with the user, code HQ and right 70 from the
		/// ZZDATATM row inserted first.
		/// </summary>
		[Fact]
		public void AddNumbersStampsAndSavesTheVoucher()
		{
			Sql("INSERT INTO ZZDATATM (LOGON_ID, TABLE_NAME, SECURITY_CODE1, SECURITY_RIGHT) VALUES ('ADMIN', 'VORHDTM', 'HQ', 70)");
			string html = Post(ADMIN, "ADDNEW|", "", "ZZVIEW_STATUS_CODE", "ADDNEW", "Txt_VORHDTM_ODTP_STATUS", "Posted");
			Assert.Equal("GLV000000005", Shown(html));
			Assert.Contains("USECURITY_RIGHT\">70<", html);
			Assert.Equal("Draft|ADMIN|HQ|70", Sql("SELECT ODTP_STATUS || '|' || ZADD_USER || '|' || ZSECURITY_CODE1 || '|' || ZSECURITY_RIGHT FROM VORHDTM WHERE VO_NO = 'GLV000000005'"));
			Assert.Equal("5", Sql("SELECT LAST_NO FROM ZZKEYSTM WHERE ODTP_CODE = 'GLV'"));
		}

		/// <summary>
		/// The change user is stamped in the row and shown as a caption in the record-information
		/// block.
		/// </summary>
		[Fact]
		public void UpdateSavesTheChangeWithItsStamp()
		{
			string html = Post(ADMIN, "UPDATE|", "GLV000000004", "ZZVIEW_STATUS_CODE", "EDIT", "Txt_VORHDTM_ODTP_STATUS", "Posted");
			Assert.Contains("Changed by</th><td><span id=\"Txt_VORHDTM_UZCHG_USER\">ADMIN</span>", html);
			Assert.Contains("USECURITY_RIGHT\">10<", html);
			Assert.Equal("Posted|ADMIN", Sql("SELECT ODTP_STATUS || '|' || ZCHG_USER FROM VORHDTM WHERE VO_NO = 'GLV000000004'"));
		}

		[Fact]
		public void DeleteRemovesTheVoucherAndShowsTheNext()
		{
			Assert.Equal("GLV000000002", Shown(Post(ADMIN, "DELETE|", "GLV000000001")));
			Assert.Equal("0", Sql("SELECT COUNT(*) FROM VORHDTM WHERE VO_NO = 'GLV000000001'"));
		}

		/// <summary>
		/// The page reports the new view status in brackets.
		/// </summary>
		[Fact]
		public void UserDefinedActionReturnsTheVoucherInTheNewViewStatus()
		{
			string html = Post(ADMIN, "APPROVE|VOUCHER", "GLV000000004", "ZZEventStatus", "EDIT");
			Assert.Equal("GLV000000004", Shown(html));
			Assert.Contains("[EDIT]", html);
		}

		/// <summary>
		/// Uses the model directly. The T1/V1 filter on Draft returns vouchers 1, 3 and 4 in order,
		/// with the row key in PK_DATA, and Top 1 cuts this to one row. Default fills C001, GLV and
		/// Draft, and a blank COMP_CODE is Verify's only exception.
		/// </summary>
		[Fact]
		public void ModelSearchesVerifiesAndDefaultsForOtherCallers()
		{
			Page(ADMIN);
			StreamContext trans = new StreamContext("Ixlelin");
			UID02204AM model = new UID02204AM();
			model.Trans = trans;
			model.ZZLiveBlock = ADMIN;
			model.ZZLOGON_ID = "ADMIN";
			model.Initialize();
			XEventArgs args = new XEventArgs();
			args.Top = 10;
			args.Data["T1"] = "VORHDTM.ODTP_STATUS";
			args.Data["V1"] = "Draft";
			List<VContexts> rows = model.Search(args, new UID02204AE()).Wxf.Rows;
			Assert.Equal(new[] { "GLV000000001", "GLV000000003", "GLV000000004" }, rows.ConvertAll(row => row["VO_NO"]));
			Assert.Equal(Key("GLV000000003"), rows[1]["PK_DATA"]);
			args.Top = 1;
			Assert.Single(model.Search(args, new UID02204AE()).Wxf.Rows);
			List<UID02204AE> entities = model.Default(new List<UID02204AE> { new UID02204AE() });
			Assert.Equal("C001|GLV|Draft", entities[0].COMP_CODE + "|" + entities[0].ODTP_CODE + "|" + entities[0].ODTP_STATUS);
			entities[0].COMP_CODE = "";
			Assert.Equal("COMP_CODE DataMiss", string.Join(",", model.Verify(entities)[0].Exceptions.ConvertAll(x => x.Name + " " + x.Logistic)));
		}

		/// <summary>
		/// CLERK is refused every change and never reaches GLV000000003. NEXT from GLV000000002
		/// skips to GLV000000004, the grid leaves voucher 3 out, no Security code 1 shows, and the
		/// count stays 4.
		/// </summary>
		[Fact]
		public void ClerkIsRefusedChangesAndTheVoucherAboveItsRight()
		{
			Assert.Contains("NotAddnewRight", Post(CLERK, "ADDNEW|", "", "ZZVIEW_STATUS_CODE", "ADDNEW"));
			Assert.Contains("NotUpdateRight", Post(CLERK, "UPDATE|", "GLV000000004", "ZZVIEW_STATUS_CODE", "EDIT"));
			Assert.Contains("NotDeleteRight", Post(CLERK, "DELETE|", "GLV000000004"));
			Assert.Equal("GLV000000004", Shown(Post(CLERK, "RETRIEVE|NEXT", "GLV000000002")));
			string html = Page(CLERK);
			Assert.DoesNotContain("GLV000000003", Grid(html));
			Assert.DoesNotContain("Security code 1", html);
			Assert.Equal("4", Sql("SELECT COUNT(*) FROM VORHDTM"));
		}

		/// <summary>
		/// An unknown live block gets NotAccessRight, no voucher and no grid rows.
		/// </summary>
		[Fact]
		public void UnknownLiveBlockIsRefusedEverything()
		{
			string html = Page("LB-NOBODY");
			Assert.Contains("UID02204A: NotAccessRight", html);
			Assert.Equal("", Shown(html));
			Assert.DoesNotContain("<td>GLV", Grid(html));
		}
	}
}
