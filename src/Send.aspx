<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Send.aspx.cs" Inherits="whatslink.Send" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta charset="utf-8" />
    <title>whatslink send</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server"></asp:ScriptManager>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:HiddenField ID="HiddenField1" runat="server" />
                <asp:HiddenField ID="HiddenField_userid" runat="server" />
                <asp:HiddenField ID="HiddenField_pid" runat="server" Value="0" />
                <asp:HiddenField ID="HiddenField_clientid" runat="server" />
                <asp:HiddenField ID="HiddenField_compid" runat="server" />
                <asp:HiddenField ID="HiddenField_parent" runat="server" />
                <asp:HiddenField ID="HiddenField_ufullname" runat="server" />
                <asp:HiddenField ID="HiddenField_timerstop" runat="server" />
                <asp:HiddenField ID="HiddenField_message" runat="server" />
                <asp:HiddenField ID="HiddenField_w_h" runat="server" />
                <pre><asp:Literal ID="ButtonInfo" runat="server"></asp:Literal></pre>
                <div id="number" runat="server">
                    <asp:Button ID="Label_phon" runat="server" OnClick="Label_phon_Click"
                        OnClientClick="document.getElementById('HiddenField_w_h').value = event.pageX + ',' + event.pageY;" />
                </div>
                <div id="send" runat="server" style="display: none; position: absolute">
                    <asp:Button ID="Button1" runat="server" Text="Send" OnClick="Button1_Click" />
                </div>
                <div id="issent" runat="server" style="display: none">
                    Was <asp:Label ID="Label_number" runat="server"></asp:Label> sent?
                    <asp:Button ID="Button_yes" runat="server" Text="Yes" OnClick="Button_yes_Click" />
                    <asp:Button ID="Button_no" runat="server" Text="No" OnClick="Button_no_Click" />
                </div>
                <asp:Timer ID="Timer1" runat="server" Interval="60000" OnTick="Timer1_Tick"></asp:Timer>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
