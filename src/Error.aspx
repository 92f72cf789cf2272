<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Error.aspx.cs" Inherits="whatslink.Error" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta charset="utf-8" />
    <title>Error</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="Label_Error" runat="server"></asp:Label>
    </form>
</body>
</html>
