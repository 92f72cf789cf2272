<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Send_old.aspx.cs" Inherits="whatslink.Send_old" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta charset="utf-8" />
    <title>whatslink send (old)</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true"></asp:ScriptManager>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:HiddenField ID="HiddenField1" runat="server" />
                <asp:HiddenField ID="HiddenField_userid" runat="server" />
                <asp:HiddenField ID="HiddenField_pid" runat="server" Value="0" />
                <asp:HiddenField ID="HiddenField_clientid" runat="server" />
                <asp:HiddenField ID="HiddenField_compid" runat="server" OnValueChanged="HiddenField_compid_ValueChanged" />
                <asp:HiddenField ID="HiddenField_parent" runat="server" />
                <asp:HiddenField ID="HiddenField_ufullname" runat="server" />
                <asp:HiddenField ID="HiddenField_timerstop" runat="server" />
                <asp:HiddenField ID="HiddenField_message" runat="server" />
                <pre><asp:Literal ID="ButtonInfo" runat="server"></asp:Literal></pre>
                <div id="number" runat="server">
                    <asp:Button ID="Label_phon" runat="server" OnClick="Label_phon_Click1" />
                    <asp:Button ID="Buttonsend" runat="server" Text="Sent" Visible="false" OnClick="Buttonsend_Click" />
                </div>
                <div id="senddiv" runat="server" style="display: none">
                    <a id="sendbtn" runat="server" href="#" target="_blank">Send</a>
                    <asp:TextBox ID="TextBox_message" runat="server" TextMode="MultiLine"></asp:TextBox>
                </div>
                <asp:Timer ID="Timer1" runat="server" Interval="60000" OnTick="Timer1_Tick"></asp:Timer>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:TextBox ID="TextBox1" runat="server"></asp:TextBox>
    </form>
</body>
</html>
