<%@ Page Language="C#" %>
<%@ Import Namespace="Ixlelin.UserPanel" %>
<script runat="server">
	protected override void Render(HtmlTextWriter writer)
	{
		UID02204AUI ui = new UID02204AUI();
		ui.OnInit(Context);
		ui.Process();
		ui.Render(writer);
	}
</script>
