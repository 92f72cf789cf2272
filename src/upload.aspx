<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="upload.aspx.cs" Inherits="whatslink.upload" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta charset="utf-8" />
    <title>Upload phone lists</title>
</head>
<body>
    <div id="menuh" runat="server">
        <a href="control.aspx" onclick="history.back(); return false;">Back to the control panel</a>
    </div>
    <form runat="server" enctype="multipart/form-data">
        Phone list (.txt): <input type="file" name="files" />
        <input type="submit" value="Upload" />
    </form>
</body>
</html>
