<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="user.aspx.cs" Inherits="whatslink.user" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta charset="utf-8" />
    <title>whatslink leader</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server"></asp:ScriptManager>
        <asp:HiddenField ID="HiddenField_userid" runat="server" />
        <asp:Button ID="btn_send" runat="server" Text="Send messages" OnClick="btn_send_Click" />

        <asp:UpdatePanel ID="UpdatePanel5" runat="server">
            <ContentTemplate>
                <asp:SqlDataSource ID="SqlDataSource4" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                    SelectCommand="SELECT [Id], [Name] FROM [clients] ORDER BY [Id]"></asp:SqlDataSource>
                Client:
                <asp:DropDownList ID="DropDownList2" runat="server" DataSourceID="SqlDataSource4" DataTextField="Name" DataValueField="Id" AutoPostBack="true" OnSelectedIndexChanged="DropDownList2_SelectedIndexChanged"></asp:DropDownList>
                <asp:Button ID="btn_refreshclient" runat="server" Text="Refresh" OnClick="btn_refreshclient_Click" />
                <asp:Label ID="Label_clientvalue" runat="server"></asp:Label>
                <asp:Label ID="Label_clientfromto" runat="server"></asp:Label>
            </ContentTemplate>
        </asp:UpdatePanel>

        <asp:UpdatePanel ID="UpdatePanel6" runat="server">
            <ContentTemplate>
                <asp:SqlDataSource ID="SqlDataSource5" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                    SelectCommand="SELECT [ID], [User Name] FROM [Users_under] WHERE [Pid] = @pid ORDER BY [ID]">
                    <SelectParameters>
                        <asp:SessionParameter Name="pid" SessionField="id" />
                    </SelectParameters>
                </asp:SqlDataSource>
                Sub-user:
                <asp:DropDownList ID="DropDownList3" runat="server" DataSourceID="SqlDataSource5" DataTextField="User Name" DataValueField="ID" AutoPostBack="true" OnSelectedIndexChanged="DropDownList3_SelectedIndexChanged"></asp:DropDownList>
                <asp:Button ID="btn_refreshusers" runat="server" Text="Refresh" OnClick="btn_refreshusers_Click" />
                <asp:Label ID="Label_uservalue" runat="server"></asp:Label>
                From: <asp:TextBox ID="TextBox_from" runat="server"></asp:TextBox>
                To: <asp:TextBox ID="TextBox_to" runat="server"></asp:TextBox>
                <asp:Button ID="btn_AddUser" runat="server" Text="Assign" OnClick="btn_AddUser_Click" />
                <asp:SqlDataSource ID="SqlDataSource6" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                    SelectCommand="SELECT [Id], [User id], [User name], [From], [To] FROM [tb_tembu] WHERE [User id] IN (SELECT [ID] FROM [Users_under] WHERE [Pid] = @pid) ORDER BY [Id]">
                    <SelectParameters>
                        <asp:SessionParameter Name="pid" SessionField="id" />
                    </SelectParameters>
                </asp:SqlDataSource>
                <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource6"></asp:GridView>
                <asp:Button ID="btn_Addcomp" runat="server" Text="Done" OnClick="btn_Addcomp_Click" />
                <asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel6">
                    <ProgressTemplate>Loading...</ProgressTemplate>
                </asp:UpdateProgress>
            </ContentTemplate>
        </asp:UpdatePanel>

        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                    SelectCommand="SELECT [ID], [User Name] AS [User_Name], [Pass Word] AS [Pass_Word], [Full Name] AS [Full_Name], [Pid], [User Parent] AS [User_Parent], [Login Date] AS [Login_Date], [Messages sent] AS [Messages_sent] FROM [Users_under] WHERE [Pid] = @pid ORDER BY [ID]"
                    InsertCommand="INSERT INTO [Users_under] ([User Name], [Pass Word], [Full Name], [Pid], [User Parent], [Login Date], [Messages sent]) VALUES (@User_Name, @Pass_Word, @Full_Name, @Pid, @User_Parent, @Login_Date, @Messages_sent)"
                    UpdateCommand="UPDATE [Users_under] SET [User Name] = @User_Name, [Pass Word] = @Pass_Word, [Full Name] = @Full_Name, [Pid] = @Pid, [User Parent] = @User_Parent, [Login Date] = @Login_Date WHERE [ID] = @ID">
                    <SelectParameters>
                        <asp:SessionParameter Name="pid" SessionField="id" />
                    </SelectParameters>
                </asp:SqlDataSource>
                <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="ID" AllowPaging="true"
                    OnPageIndexChanging="FormView1_PageIndexChanging" OnDataBound="FormView1_DataBound">
                    <EmptyDataTemplate>
                        <asp:LinkButton ID="NewButton" runat="server" CommandName="New" Text="New" />
                    </EmptyDataTemplate>
                    <ItemTemplate>
                        ID: <asp:Label ID="IDLabel" runat="server" Text='<%# Eval("ID") %>' /><br />
                        User Name: <asp:Label ID="User_NameLabel" runat="server" Text='<%# Eval("User_Name") %>' /><br />
                        Pass Word: <asp:Label ID="Pass_WordLabel" runat="server" Text='<%# Eval("Pass_Word") %>' /><br />
                        Full Name: <asp:Label ID="Full_NameLabel" runat="server" Text='<%# Eval("Full_Name") %>' /><br />
                        Pid: <asp:Label ID="PidLabel" runat="server" Text='<%# Eval("Pid") %>' /><br />
                        User Parent: <asp:Label ID="User_ParentLabel" runat="server" Text='<%# Eval("User_Parent") %>' /><br />
                        Login Date: <asp:Label ID="Login_DateLabel" runat="server" Text='<%# Eval("Login_Date") %>' /><br />
                        Messages sent: <asp:Label ID="Messages_sentLabel" runat="server" Text='<%# Eval("Messages_sent") %>' /><br />
                        <asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="Edit" />
                        <asp:LinkButton ID="NewButton" runat="server" CommandName="New" Text="New" />
                    </ItemTemplate>
                    <EditItemTemplate>
                        User Name: <asp:TextBox ID="User_NameTextBox" runat="server" Text='<%# Bind("User_Name") %>' /><br />
                        Pass Word: <asp:TextBox ID="Pass_WordTextBox" runat="server" Text='<%# Bind("Pass_Word") %>' /><br />
                        Full Name: <asp:TextBox ID="Full_NameTextBox" runat="server" Text='<%# Bind("Full_Name") %>' /><br />
                        Pid: <asp:TextBox ID="PidTextBox" runat="server" Text='<%# Bind("Pid") %>' /><br />
                        User Parent: <asp:TextBox ID="User_ParentTextBox" runat="server" Text='<%# Bind("User_Parent") %>' /><br />
                        Login Date: <asp:TextBox ID="Login_DateTextBox" runat="server" Text='<%# Bind("Login_Date") %>' /><br />
                        Messages sent: <asp:TextBox ID="Messages_sentTextBox" runat="server" Text='<%# Bind("Messages_sent") %>' /><br />
                        <asp:LinkButton ID="UpdateButton" runat="server" CommandName="Update" Text="Update" />
                        <asp:LinkButton ID="UpdateCancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                    </EditItemTemplate>
                    <InsertItemTemplate>
                        User Name: <asp:TextBox ID="User_NameTextBox" runat="server" Text='<%# Bind("User_Name") %>' /><br />
                        Pass Word: <asp:TextBox ID="Pass_WordTextBox" runat="server" Text='<%# Bind("Pass_Word") %>' /><br />
                        Full Name: <asp:TextBox ID="Full_NameTextBox" runat="server" Text='<%# Bind("Full_Name") %>' /><br />
                        Pid: <asp:TextBox ID="PidTextBox" runat="server" Text='<%# Bind("Pid") %>' /><br />
                        User Parent: <asp:TextBox ID="User_ParentTextBox" runat="server" Text='<%# Bind("User_Parent") %>' /><br />
                        Login Date: <asp:TextBox ID="Login_DateTextBox" runat="server" Text='<%# Bind("Login_Date") %>' /><br />
                        Messages sent: <asp:TextBox ID="Messages_sentTextBox" runat="server" Text='<%# Bind("Messages_sent") %>' /><br />
                        <asp:LinkButton ID="InsertButton" runat="server" CommandName="Insert" Text="Insert" />
                        <asp:LinkButton ID="InsertCancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                    </InsertItemTemplate>
                </asp:FormView>
                <asp:Label ID="LabelPrice" runat="server"></asp:Label>
            </ContentTemplate>
        </asp:UpdatePanel>

        <asp:UpdatePanel ID="UpdatePanel7" runat="server">
            <ContentTemplate>
                Link: <asp:TextBox ID="TextBox_link" runat="server" Width="600px"></asp:TextBox>
                <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                    SelectCommand="SELECT [ID], [User Name], [Pass Word], [Full Name], [Pid], [Messages sent] FROM [Users_under] WHERE [Pid] = @pid AND [User Name] LIKE '%' + @search + '%' ORDER BY [ID]">
                    <SelectParameters>
                        <asp:SessionParameter Name="pid" SessionField="id" />
                        <asp:ControlParameter Name="search" ControlID="TextBox_search_user" PropertyName="Text" ConvertEmptyStringToNull="false" />
                    </SelectParameters>
                </asp:SqlDataSource>
                <asp:HiddenField ID="HiddenField_link" runat="server" />
                Search: <asp:TextBox ID="TextBox_search_user" runat="server" AutoPostBack="true" OnTextChanged="TextBox_search_user_TextChanged"></asp:TextBox>
                <asp:GridView ID="GridView4" runat="server" DataSourceID="SqlDataSource2" AutoGenerateColumns="false" OnSelectedIndexChanged="GridView4_SelectedIndexChanged">
                    <Columns>
                        <asp:CommandField ShowSelectButton="true" />
                        <asp:BoundField DataField="ID" HeaderText="ID" />
                        <asp:BoundField DataField="User Name" HeaderText="User Name" />
                        <asp:BoundField DataField="Pass Word" HeaderText="Pass Word" />
                        <asp:BoundField DataField="Full Name" HeaderText="Full Name" />
                        <asp:BoundField DataField="Pid" HeaderText="Pid" />
                        <asp:BoundField DataField="Messages sent" HeaderText="Messages sent" />
                    </Columns>
                </asp:GridView>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
