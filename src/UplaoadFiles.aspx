<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UplaoadFiles.aspx.cs" Inherits="whatslink.UplaoadFiles" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta charset="utf-8" />
    <title>Upload media</title>
</head>
<body>
    <div id="menuh" runat="server">
        <a href="control.aspx" onclick="history.back(); return false;">Back to the control panel</a>
    </div>
    <form id="upload" runat="server" enctype="multipart/form-data">
        Upload a <span id="lablehm" runat="server"></span>:
        <input type="file" name="file" />
        <input type="submit" value="Upload" />
    </form>
</body>
</html>
