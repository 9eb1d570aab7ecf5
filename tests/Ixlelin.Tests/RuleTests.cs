/*
 * Checks the rules behind the actions: verification before numbering, the status rule, numbering
 * per type, data rights, browse limits, lookup, field editability and custom fields. The row
 * counts expect the same four starting vouchers as the action tests.
 */
using Xunit;

namespace Ixlelin.Tests
{
	// The rules the actions rest on.
	public class RuleTests : Screen
	{
		/// <summary>
		/// A blank company gives DataMiss with no detail, and type XX gives DataNotFd XX. The form
		/// stays in ADDNEW and LAST_NO stays 4, so a refused add takes no number.
		/// </summary>
		[Fact]
		public void AddRefusesMissingFieldsAndMastersThatDontExistWithoutUsingANumber()
		{
			string html = Post(ADMIN, "ADDNEW|", "", "ZZVIEW_STATUS_CODE", "ADDNEW", "Txt_VORHDTM_COMP_CODE", "", "Txt_VORHDTM_ODTP_CODE", "XX");
			Assert.Contains("<li>COMP_CODE: DataMiss </li><li>ODTP_CODE: DataNotFd XX</li>", html);
			Assert.Contains("[ADDNEW]", html);
			Assert.Equal("4", Sql("SELECT COUNT(*) FROM VORHDTM"));
			Assert.Equal("4", Sql("SELECT LAST_NO FROM ZZKEYSTM WHERE ODTP_CODE = 'GLV'"));
		}

		[Fact]
		public void PostedVoucherIsRefusedUpdateAndDeleteByTheStatusRule()
		{
			Assert.Contains("ODTP_STATUS: Posted does not allow UPDATE Posted", Post(ADMIN, "UPDATE|", "GLV000000002", "ZZVIEW_STATUS_CODE", "EDIT"));
			Assert.Contains("ODTP_STATUS: Posted does not allow DELETE Posted", Post(ADMIN, "DELETE|", "GLV000000002"));
			Assert.Equal("Posted", Sql("SELECT ODTP_STATUS FROM VORHDTM WHERE VO_NO = 'GLV000000002'"));
		}

		/// <summary>
		/// Numbers are the type code padded with zeros to twelve characters: GLV plus nine digits,
		/// PV plus ten. GLV counts 5, then 6 even for C002, then 7 after PV's own count starts at
		/// 1.
		/// </summary>
		[Fact]
		public void NumbersAreCountedPerTypeAcrossCompaniesAndPaddedToTwelve()
		{
			Sql("INSERT INTO ZUODTPTM (ODTP_CODE, ODTP_NAME, ODTP_CLASS_CODE) VALUES ('PV', 'Payment voucher', 'GLV')");
			Assert.Equal("GLV000000005", Shown(Post(ADMIN, "ADDNEW|", "")));
			Assert.Equal("GLV000000006", Shown(Post(ADMIN, "ADDNEW|", "", "Txt_VORHDTM_COMP_CODE", "C002")));
			Assert.Equal("PV0000000001", Shown(Post(ADMIN, "ADDNEW|", "", "Txt_VORHDTM_ODTP_CODE", "PV")));
			Assert.Equal("GLV000000007", Shown(Post(ADMIN, "ADDNEW|", "")));
		}

		/// <summary>
		/// With right 50 on code HQ and no voucher carrying HQ, FIRST finds nothing. Once vouchers
		/// 3 and 4 carry HQ, only 4 is shown and the grid leaves out 3. Voucher 1 is out of reach,
		/// so deleting it gives DataNotFd.
		/// </summary>
		[Fact]
		public void DataRightsLimitRowsToTheUsersSecurityCodesAndRight()
		{
			Sql("INSERT INTO ZZDATATM (LOGON_ID, TABLE_NAME, SECURITY_CODE1, SECURITY_RIGHT) VALUES ('ADMIN', 'VORHDTM', 'HQ', 50)");
			Assert.Contains("VO_NO: DataBlank", Post(ADMIN, "RETRIEVE|FIRST", ""));
			Sql("UPDATE VORHDTM SET ZSECURITY_CODE1 = 'HQ' WHERE VO_NO IN ('GLV000000003', 'GLV000000004')");
			string html = Post(ADMIN, "RETRIEVE|FIRST", "");
			Assert.Equal("GLV000000004", Shown(html));
			Assert.DoesNotContain("<td>GLV000000003</td>", Grid(html));
			Assert.Contains("VO_NO: DataNotFd", Post(ADMIN, "DELETE|", "GLV000000001"));
			Assert.Equal("4", Sql("SELECT COUNT(*) FROM VORHDTM"));
		}

		/// <summary>
		/// Going past either end gives DataEOF or DataBOF, and ZZOrderByAsc set to NO makes FIRST
		/// the highest number. With no rows, the toolbar offers New but not Edit.
		/// </summary>
		[Fact]
		public void BrowsingStopsAtTheEndsAndOnNoData()
		{
			Assert.Contains("VO_NO: DataEOF", Post(ADMIN, "RETRIEVE|NEXT", "GLV000000004"));
			Assert.Contains("VO_NO: DataBOF", Post(ADMIN, "RETRIEVE|PREV", "GLV000000001"));
			Sql("UPDATE ZZSETTTM SET SETTING_VALUE = 'NO' WHERE SETTING_CODE = 'ZZOrderByAsc'");
			Assert.Equal("GLV000000004", Shown(Post(ADMIN, "RETRIEVE|FIRST", "")));
			Sql("DELETE FROM VORHDTM");
			string html = Post(ADMIN, "RETRIEVE|LAST", "");
			Assert.Contains("VO_NO: DataBlank", html);
			Assert.DoesNotContain(">Edit</button>", html);
			Assert.Contains(">New</button>", html);
		}

		/// <summary>
		/// A failed lookup keeps the voucher in view and empties the grid. With any-column lookup
		/// off, the field becomes a select with the chosen column selected.
		/// </summary>
		[Fact]
		public void LookupWithoutAMatchKeepsTheVoucherAndOffersAChooserWhenAnyColumnIsOff()
		{
			string html = Post(ADMIN, "RETRIEVE|LOOKUP", "GLV000000002", "Txt_Quick_Field", "ZZLOOKUP_ANY_COLUMN", "Txt_Quick_Data", "ZZZ");
			Assert.Equal("GLV000000002", Shown(html));
			Assert.DoesNotContain("<td>GLV", Grid(html));
			Sql("UPDATE ZZSETTTM SET SETTING_VALUE = 'NO' WHERE SETTING_CODE = 'ZZLOOKUP_ANY_COLUMN'");
			html = Post(ADMIN, "RETRIEVE|LOOKUP", "GLV000000001", "Txt_Quick_Field", "VORHDTM.COMP_CODE", "Txt_Quick_Data", "C001");
			Assert.Contains("<select name=\"Txt_Quick_Field\"><option value=\"VORHDTM.VO_NO\">Voucher no.</option>", html);
			Assert.Contains("<option value=\"VORHDTM.COMP_CODE\" selected=\"selected\">", html);
		}

		/// <summary>
		/// ZZEventOpts items are joined by |, and the voucher key is still found after a Base64
		/// COMP_CODE item.
		/// </summary>
		[Fact]
		public void PickupReadsTheVoucherKeyAmongOtherItems()
		{
			string opts = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("COMP_CODE=C001")) + "|" + Key("GLV000000004");
			Assert.Equal("GLV000000004", Shown(Post(ADMIN, "RETRIEVE|PICKUP", "GLV000000001", "ZZEventOpts", opts)));
		}

		/// <summary>
		/// In EDIT the number and company are readonly and the status is editable. In ADDNEW the
		/// company is editable and the checkbox is not disabled within 300 characters of its name.
		/// </summary>
		[Fact]
		public void FieldsAreEditableByTheirStatusAndTheViewStatus()
		{
			string edit = Post(ADMIN, "RETRIEVE|EDIT", "GLV000000004", "ZZEventStatus", "EDIT");
			Assert.Contains("id=\"Txt_VORHDTM_VO_NO\" value=\"GLV000000004\" size=\"12\" maxlength=\"12\" readonly", edit);
			Assert.Contains("id=\"Txt_VORHDTM_ODTP_STATUS\" value=\"Draft\" size=\"8\" maxlength=\"8\" />", edit);
			Assert.Contains("id=\"Txt_VORHDTM_COMP_CODE\" value=\"C001\" size=\"8\" maxlength=\"8\" readonly", edit);
			Assert.Contains(">Save</button><button type=\"button\" onclick=\"XPost('RETRIEVE|CANCEL','VIEW')\">", edit);
			string add = Post(ADMIN, "DEFAULT|", "", "ZZEventStatus", "ADDNEW");
			Assert.Contains("id=\"Txt_VORHDTM_COMP_CODE\" value=\"C001\" size=\"8\" maxlength=\"8\" onblur", add);
			Assert.Contains("<input type=\"checkbox\" onclick", add.Substring(add.IndexOf("Txt_VORHDTM_REVERSE_BIT")));
			Assert.DoesNotContain("disabled", add.Substring(add.IndexOf("Txt_VORHDTM_REVERSE_BIT"), 300));
		}

		/// <summary>
		/// Expects type L to render as a checkbox captioned from LABEL_ID when CDF_NAME01 is empty,
		/// and the non-nullable REMARK to get the star and size 30.
		/// </summary>
		[Fact]
		public void CustomFieldsAreLaidOutFromTheirConfiguration()
		{
			Sql("INSERT INTO ZZCDFTM (UID_CODE, CDF_CODE, CDF_TP_CODE, CDF_NAME01, LABEL_ID, CDF_LENGTH, COLUMN_NULLABLE, ORDINAL) VALUES "
				+ "('UID02204A', 'CHECKED', 'L', '', 'lbl_REVERSE_BIT', 0, 'YES', 120000), ('UID02204A', 'REMARK', '', 'Remark', '', 30, 'NO', 130000)");
			string html = Page(ADMIN);
			Assert.Contains("<th>Reverse</th><td colspan=\"1\" rowspan=\"1\"><input type=\"hidden\" name=\"Txt_CDF_CHECKED\"", html);
			Assert.Contains("<th>Remark <b class=\"compulsory\">*</b></th><td colspan=\"1\" rowspan=\"1\"><input type=\"text\" name=\"Txt_CDF_REMARK\" id=\"Txt_CDF_REMARK\" value=\"\" size=\"30\"", html);
		}
	}
}
