<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="control.aspx.cs" Inherits="whatslink.control" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta charset="utf-8" />
    <title>whatslink control</title>
    <style>
        .tabcontent { display: none; }
        .tablinks.active { font-weight: bold; }
        .over { background-color: #ddeeff; }
    </style>
    <script type="text/javascript">
        function openCity(evt, name) {
            var tabs = document.getElementsByClassName("tabcontent");
            for (var i = 0; i < tabs.length; i++) tabs[i].style.display = "none";
            var links = document.getElementsByClassName("tablinks");
            for (var i = 0; i < links.length; i++) links[i].className = links[i].className.replace(" active", "");
            document.getElementById(name).style.display = "block";
            if (evt && evt.currentTarget) evt.currentTarget.className += " active";
        }
        function eventMouseOver(row) { row.className += " over"; }
        function eventMouseOut(row) { row.className = row.className.replace(" over", ""); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server"></asp:ScriptManager>
        <asp:Button ID="btn_send" runat="server" Text="Send messages" OnClick="btn_send_Click" />
        <a href="/upload.aspx">Upload phone lists</a>
        <a href="/UplaoadFiles.aspx?type=picture">Upload picture</a>
        <a href="/UplaoadFiles.aspx?type=video">Upload video</a>
        <a href="/UplaoadFiles.aspx?type=file">Upload file</a>
        <div>
            <button type="button" class="tablinks active" onclick="openCity(event, 'Campaign')">Campaign</button>
            <button type="button" class="tablinks" onclick="openCity(event, 'Phones')">Phones</button>
            <button type="button" class="tablinks" onclick="openCity(event, 'Users')">Users</button>
            <button type="button" class="tablinks" onclick="openCity(event, 'Clients')">Clients</button>
            <button type="button" class="tablinks" onclick="openCity(event, 'Files')">Files</button>
            <button type="button" class="tablinks" onclick="openCity(event, 'Reports')">Reports</button>
            <button type="button" class="tablinks" onclick="openCity(event, 'PullData')">Pull data</button>
        </div>

        <div id="Campaign" class="tabcontent" style="display: block">
            <asp:UpdatePanel ID="UpdatePanel4" runat="server">
                <ContentTemplate>
                    Phone list:
                    <asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" OnLoad="DropDownList1_Load"></asp:DropDownList>
                    <asp:Button ID="btn_loadfiles" runat="server" Text="Load files" OnClick="btn_loadfiles_Click" />
                    Lines: <asp:Label ID="Label_rowcount" runat="server"></asp:Label>
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel5" runat="server">
                <ContentTemplate>
                    <asp:SqlDataSource ID="SqlDataSource4" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [Id], [Name] FROM [clients] ORDER BY [Id]"></asp:SqlDataSource>
                    Client:
                    <asp:DropDownList ID="DropDownList2" runat="server" DataSourceID="SqlDataSource4" DataTextField="Name" DataValueField="Id" AutoPostBack="true" OnSelectedIndexChanged="DropDownList2_SelectedIndexChanged"></asp:DropDownList>
                    <asp:Button ID="btn_refreshclient" runat="server" Text="Refresh" OnClick="btn_refreshclient_Click" />
                    <asp:Label ID="Label_clientvalue" runat="server"></asp:Label>
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel6" runat="server">
                <ContentTemplate>
                    <asp:SqlDataSource ID="SqlDataSource5" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [ID], [User Name] FROM [Users] ORDER BY [ID]"></asp:SqlDataSource>
                    Leader:
                    <asp:DropDownList ID="DropDownList3" runat="server" DataSourceID="SqlDataSource5" DataTextField="User Name" DataValueField="ID" AutoPostBack="true" OnSelectedIndexChanged="DropDownList3_SelectedIndexChanged"></asp:DropDownList>
                    <asp:Button ID="btn_refreshusers" runat="server" Text="Refresh" OnClick="btn_refreshusers_Click" />
                    <asp:Label ID="Label_uservalue" runat="server"></asp:Label>
                    <asp:Button ID="btn_AddUser" runat="server" Text="Add leader" OnClick="btn_AddUser_Click" />
                    <asp:Button ID="btn_AddUser0" runat="server" Text="Add all leaders" OnClick="btn_AddUser0_Click" />
                    <br />
                    Campaign id: <asp:TextBox ID="TextBox_from" runat="server" AutoPostBack="true" OnTextChanged="TextBox_from_TextChanged"></asp:TextBox>
                    Campaign name: <asp:TextBox ID="TextBox_to" runat="server"></asp:TextBox>
                    <asp:SqlDataSource ID="SqlDataSource6" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [Id], [User id], [User name], [Client ID], [Campaign ID], [Campaign Name] FROM [tb_temb] WHERE [Campaign ID] = @campaignid">
                        <SelectParameters>
                            <asp:ControlParameter Name="campaignid" ControlID="TextBox_from" PropertyName="Text" />
                        </SelectParameters>
                    </asp:SqlDataSource>
                    <asp:Button ID="btn_Deleteall" runat="server" Text="Delete all" OnClick="btn_Deleteall_Click" />
                    <asp:Button ID="btn_DeleteCampaign" runat="server" Text="Delete campaign" OnClick="btn_DeleteCampaign_Click" />
                    <asp:Button ID="btn_DeleteAllCampaign" runat="server" Text="Delete all campaigns" OnClick="btn_DeleteAllCampaign_Click" />
                    <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource6" AutoGenerateColumns="false">
                        <Columns>
                            <asp:BoundField DataField="Id" HeaderText="Id" />
                            <asp:BoundField DataField="User id" HeaderText="User id" />
                            <asp:BoundField DataField="User name" HeaderText="User name" />
                            <asp:BoundField DataField="Client ID" HeaderText="Client ID" />
                            <asp:BoundField DataField="Campaign ID" HeaderText="Campaign ID" />
                            <asp:BoundField DataField="Campaign Name" HeaderText="Campaign Name" />
                        </Columns>
                    </asp:GridView>
                    <div id="addcompdata" runat="server">
                        <asp:Button ID="btn_Addcomp" runat="server" Text="Load campaign" OnClick="btn_Addcomp_Click" />
                        <asp:Label ID="Label_Loaded_count" runat="server"></asp:Label>
                    </div>
                    <asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel6">
                        <ProgressTemplate>Loading...</ProgressTemplate>
                    </asp:UpdateProgress>
                </ContentTemplate>
            </asp:UpdatePanel>
            Message:<br />
            <asp:TextBox ID="TextBox_message" runat="server" TextMode="MultiLine"></asp:TextBox>
            <br />
            <asp:TextBox ID="TextBox_message0" runat="server" TextMode="MultiLine"></asp:TextBox>
            <asp:Button ID="Button1" runat="server" Text="Date check" OnClick="Button1_Click" />
            <br />
            Picture: <asp:FileUpload ID="FileUpload_Picture" runat="server" />
            Video: <asp:FileUpload ID="FileUpload_video" runat="server" />
            File: <asp:FileUpload ID="FileUpload_file" runat="server" />
            <asp:Button ID="Button_Uplaod" runat="server" Text="Upload" OnClick="Button_Uplaod_Click" />
        </div>

        <div id="Phones" class="tabcontent">
            <asp:UpdatePanel ID="UpdatePanel9" runat="server">
                <ContentTemplate>
                    Client:
                    <asp:DropDownList ID="DropDownList5" runat="server" DataSourceID="SqlDataSource4" DataTextField="Name" DataValueField="Id"></asp:DropDownList>
                    <asp:Button ID="Button_crefresh" runat="server" Text="Refresh" OnClick="Button_crefresh_Click" />
                    <asp:SqlDataSource ID="SqlDataSource10" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [int], [Phones], [Message], [Campaign ID], [Sent], [Exist], [Sent Time] FROM [PhonesMs] WHERE [Client ID] = @clientid AND [Phones] LIKE '%' + @phone + '%'">
                        <SelectParameters>
                            <asp:ControlParameter Name="clientid" ControlID="DropDownList5" PropertyName="SelectedValue" />
                            <asp:ControlParameter Name="phone" ControlID="TextBox_phoneSearch" PropertyName="Text" ConvertEmptyStringToNull="false" />
                        </SelectParameters>
                    </asp:SqlDataSource>
                    Phone: <asp:TextBox ID="TextBox_phoneSearch" runat="server"></asp:TextBox>
                    <asp:Button ID="Button_SearcPhone" runat="server" Text="Search" OnClick="Button_SearcPhone_Click" />
                    <asp:GridView ID="GridView6" runat="server" DataSourceID="SqlDataSource10"></asp:GridView>
                    <asp:SqlDataSource ID="SqlDataSource11" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="select TOP (@top) [PhonesMs].[Campaign ID],[PhonesMs].[Phones],[PhonesMs].[Message],[PhonesMs].[Sent Time],[Users].[User Name] as [Leader],[Users_under].[User Name]  FROM [PhonesMs] inner join [Users] on [PhonesMs].[User ID]= [Users].[ID] inner join  [Users_under] on [PhonesMs].[User under id] = [Users_under].[Id]  where  [Sent]=1 and [Client ID]=@clientid ORDER BY NEWID()">
                        <%-- declared here too: Mono restores the parameters that the code sets only into a collection the markup made --%>
                        <SelectParameters>
                            <asp:ControlParameter Name="top" Type="Int32" ControlID="TextBox_RandomNumber" PropertyName="Text" />
                            <asp:ControlParameter Name="clientid" ControlID="DropDownList5" PropertyName="SelectedValue" />
                        </SelectParameters>
                    </asp:SqlDataSource>
                    Random sample: <asp:TextBox ID="TextBox_RandomNumber" runat="server"></asp:TextBox>
                    <asp:Button ID="Button_SearcPhone0" runat="server" Text="Get" OnClick="Button_SearcPhone0_Click" />
                    <asp:GridView ID="GridView7" runat="server" AllowPaging="true" PageSize="10" OnPageIndexChanging="GridView7_PageIndexChanging" OnSelectedIndexChanging="GridView7_SelectedIndexChanging"></asp:GridView>
                </ContentTemplate>
            </asp:UpdatePanel>
        </div>

        <div id="Users" class="tabcontent">
            <asp:UpdatePanel ID="UpdatePanel3" runat="server">
                <ContentTemplate>
                    Leader:
                    <asp:DropDownList ID="DropDownList4" runat="server" DataSourceID="SqlDataSource5" DataTextField="User Name" DataValueField="ID" AutoPostBack="true" OnSelectedIndexChanged="DropDownList4_SelectedIndexChanged"></asp:DropDownList>
                    <asp:Button ID="btn_refreshusers0" runat="server" Text="Refresh" OnClick="btn_refreshusers0_Click" />
                    <asp:Label ID="Label_userpvalue" runat="server"></asp:Label>
                    <asp:SqlDataSource ID="SqlDataSource9" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [ID], [User Name], [Pass Word], [Full Name], [User Parent], [Messages sent] FROM [Users_under] WHERE [Pid] = @pid AND [User Name] LIKE '%' + @search + '%'">
                        <SelectParameters>
                            <asp:ControlParameter Name="pid" ControlID="DropDownList4" PropertyName="SelectedValue" />
                            <asp:ControlParameter Name="search" ControlID="textBox_search_userp" PropertyName="Text" ConvertEmptyStringToNull="false" />
                        </SelectParameters>
                    </asp:SqlDataSource>
                    <asp:Button ID="Button_Reset0" runat="server" Text="Reset sub-users" OnClick="Button_Reset0_Click" />
                    <asp:Button ID="Button_Reset01" runat="server" Text="Reset all sub-users" OnClick="Button_Reset01_Click" />
                    Search: <asp:TextBox ID="textBox_search_userp" runat="server" AutoPostBack="true" OnTextChanged="textBox_search_userp_TextChanged"></asp:TextBox>
                    <asp:GridView ID="GridView5" runat="server" DataSourceID="SqlDataSource9" AutoGenerateSelectButton="true" OnSelectedIndexChanged="GridView5_SelectedIndexChanged"></asp:GridView>
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel2" runat="server">
                <ContentTemplate>
                    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [ID], [User Name] AS [User_Name], [Pass Word] AS [Pass_Word], [Full Name] AS [Full_Name], [Login Date] AS [Login_Date], [Permissions], [Messages sent] AS [Messages_sent] FROM [Users] ORDER BY [ID]"
                        InsertCommand="INSERT INTO [Users] ([User Name], [Pass Word], [Full Name], [Login Date], [Permissions], [Messages sent]) VALUES (@User_Name, @Pass_Word, @Full_Name, @Login_Date, @Permissions, @Messages_sent)"
                        UpdateCommand="UPDATE [Users] SET [User Name] = @User_Name, [Pass Word] = @Pass_Word, [Full Name] = @Full_Name, [Login Date] = @Login_Date, [Permissions] = @Permissions, [Messages sent] = @Messages_sent WHERE [ID] = @ID">
                    </asp:SqlDataSource>
                    <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource2" DataKeyNames="ID" AllowPaging="true"
                        OnPageIndexChanging="FormView1_PageIndexChanging" OnPageIndexChanged="FormView1_PageIndexChanged" OnDataBound="FormView1_DataBound">
                        <EmptyDataTemplate>
                            <asp:LinkButton ID="NewButton" runat="server" CommandName="New" Text="New" />
                        </EmptyDataTemplate>
                        <ItemTemplate>
                            ID: <asp:Label ID="IDLabel" runat="server" Text='<%# Eval("ID") %>' /><br />
                            User Name: <asp:Label ID="User_NameLabel" runat="server" Text='<%# Eval("User_Name") %>' /><br />
                            Pass Word: <asp:Label ID="Pass_WordLabel" runat="server" Text='<%# Eval("Pass_Word") %>' /><br />
                            Full Name: <asp:Label ID="Full_NameLabel" runat="server" Text='<%# Eval("Full_Name") %>' /><br />
                            Login Date: <asp:Label ID="Login_DateLabel" runat="server" Text='<%# Eval("Login_Date") %>' /><br />
                            Permissions: <asp:Label ID="PermissionsLabel" runat="server" Text='<%# Eval("Permissions") %>' /><br />
                            Messages sent: <asp:Label ID="Messages_sentLabel" runat="server" Text='<%# Eval("Messages_sent") %>' /><br />
                            <asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="Edit" />
                            <asp:LinkButton ID="NewButton" runat="server" CommandName="New" Text="New" />
                        </ItemTemplate>
                        <EditItemTemplate>
                            User Name: <asp:TextBox ID="User_NameTextBox" runat="server" Text='<%# Bind("User_Name") %>' /><br />
                            Pass Word: <asp:TextBox ID="Pass_WordTextBox" runat="server" Text='<%# Bind("Pass_Word") %>' /><br />
                            Full Name: <asp:TextBox ID="Full_NameTextBox" runat="server" Text='<%# Bind("Full_Name") %>' /><br />
                            Login Date: <asp:TextBox ID="Login_DateTextBox" runat="server" Text='<%# Bind("Login_Date") %>' /><br />
                            Permissions: <asp:TextBox ID="PermissionsTextBox" runat="server" Text='<%# Bind("Permissions") %>' /><br />
                            Messages sent: <asp:TextBox ID="Messages_sentTextBox" runat="server" Text='<%# Bind("Messages_sent") %>' /><br />
                            <asp:LinkButton ID="UpdateButton" runat="server" CommandName="Update" Text="Update" />
                            <asp:LinkButton ID="UpdateCancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                        </EditItemTemplate>
                        <InsertItemTemplate>
                            User Name: <asp:TextBox ID="User_NameTextBox" runat="server" Text='<%# Bind("User_Name") %>' /><br />
                            Pass Word: <asp:TextBox ID="Pass_WordTextBox" runat="server" Text='<%# Bind("Pass_Word") %>' /><br />
                            Full Name: <asp:TextBox ID="Full_NameTextBox" runat="server" Text='<%# Bind("Full_Name") %>' /><br />
                            Login Date: <asp:TextBox ID="Login_DateTextBox" runat="server" Text='<%# Bind("Login_Date") %>' /><br />
                            Permissions: <asp:TextBox ID="PermissionsTextBox" runat="server" Text='<%# Bind("Permissions") %>' /><br />
                            Messages sent: <asp:TextBox ID="Messages_sentTextBox" runat="server" Text='<%# Bind("Messages_sent") %>' /><br />
                            <asp:LinkButton ID="InsertButton" runat="server" CommandName="Insert" Text="Insert" />
                            <asp:LinkButton ID="InsertCancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                        </InsertItemTemplate>
                    </asp:FormView>
                    <asp:Label ID="LabelPrice" runat="server"></asp:Label>
                    <asp:Button ID="Button_Reset" runat="server" Text="Reset all users" OnClick="Button_Reset_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel8" runat="server">
                <ContentTemplate>
                    Link: <asp:TextBox ID="TextBox_link" runat="server" Width="600px"></asp:TextBox>
                    <asp:SqlDataSource ID="SqlDataSource8" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [ID], [Full Name], [User Name], [Pass Word], [Login Date], [Permissions], [Messages sent] FROM [Users] WHERE [User Name] LIKE '%' + @search + '%' ORDER BY [ID]">
                        <SelectParameters>
                            <asp:ControlParameter Name="search" ControlID="TextBox_search_user" PropertyName="Text" ConvertEmptyStringToNull="false" />
                        </SelectParameters>
                    </asp:SqlDataSource>
                    <asp:HiddenField ID="HiddenField_link" runat="server" />
                    Search: <asp:TextBox ID="TextBox_search_user" runat="server" AutoPostBack="true" OnTextChanged="TextBox_search_user_TextChanged"></asp:TextBox>
                    <asp:GridView ID="GridView4" runat="server" DataSourceID="SqlDataSource8" AutoGenerateColumns="false"
                        OnRowCommand="GridView4_RowCommand1" OnDataBound="GridView4_DataBound" OnSelectedIndexChanged="GridView4_SelectedIndexChanged">
                        <Columns>
                            <asp:CommandField ShowSelectButton="true" />
                            <asp:BoundField DataField="ID" HeaderText="ID" />
                            <asp:BoundField DataField="Full Name" HeaderText="Full Name" />
                            <asp:BoundField DataField="User Name" HeaderText="User Name" />
                            <asp:BoundField DataField="Pass Word" HeaderText="Pass Word" />
                            <asp:BoundField DataField="Login Date" HeaderText="Login Date" />
                            <asp:BoundField DataField="Permissions" HeaderText="Permissions" />
                            <asp:BoundField DataField="Messages sent" HeaderText="Messages sent" />
                        </Columns>
                    </asp:GridView>
                </ContentTemplate>
            </asp:UpdatePanel>
        </div>

        <div id="Clients" class="tabcontent">
            <asp:UpdatePanel ID="clientup" runat="server">
                <ContentTemplate>
                    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [Id], [Name], [Total Messages sent] AS [Total_Messages_sent] FROM [clients] ORDER BY [Id]"
                        InsertCommand="INSERT INTO [clients] ([Name], [Total Messages sent]) VALUES (@Name, 0)"
                        UpdateCommand="UPDATE [clients] SET [Name] = @Name WHERE [Id] = @Id">
                    </asp:SqlDataSource>
                    <asp:FormView ID="FormView2" runat="server" DataSourceID="SqlDataSource3" DataKeyNames="Id" AllowPaging="true">
                        <EmptyDataTemplate>
                            <asp:LinkButton ID="NewButton" runat="server" CommandName="New" Text="New" />
                        </EmptyDataTemplate>
                        <ItemTemplate>
                            Id: <asp:Label ID="IdLabel" runat="server" Text='<%# Eval("Id") %>' /><br />
                            Name: <asp:Label ID="NameLabel" runat="server" Text='<%# Eval("Name") %>' /><br />
                            Total Messages sent: <asp:Label ID="Total_Messages_sentLabel" runat="server" Text='<%# Eval("Total_Messages_sent") %>' /><br />
                            <asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="Edit" />
                            <asp:LinkButton ID="NewButton" runat="server" CommandName="New" Text="New" />
                        </ItemTemplate>
                        <EditItemTemplate>
                            Name: <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' /><br />
                            <asp:LinkButton ID="UpdateButton" runat="server" CommandName="Update" Text="Update" />
                            <asp:LinkButton ID="UpdateCancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                        </EditItemTemplate>
                        <InsertItemTemplate>
                            Name: <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' /><br />
                            <asp:LinkButton ID="InsertButton" runat="server" CommandName="Insert" Text="Insert" />
                            <asp:LinkButton ID="InsertCancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                        </InsertItemTemplate>
                    </asp:FormView>
                    <asp:Button ID="btn_DeleteAllClients" runat="server" Text="Delete all clients" OnClick="btn_DeleteAllClients_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </div>

        <div id="Files" class="tabcontent">
            <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                <ContentTemplate>
                    <asp:Button ID="btn_refresh" runat="server" Text="Refresh" OnClick="btn_refresh_Click" />
                    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [Id], [File Name], [Uploaded date], [File Size] FROM [UploadedFile] ORDER BY [Id]"
                        DeleteCommand="DELETE FROM [UploadedFile] WHERE [Id] = @Id">
                    </asp:SqlDataSource>
                    <asp:GridView ID="gridview1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="Id" AutoGenerateColumns="false"
                        OnRowDeleting="gridview1_RowDeleting" OnRowDeleted="gridview1_RowDeleted" OnRowCommand="gridview1_RowCommand">
                        <Columns>
                            <asp:CommandField ShowDeleteButton="true" />
                            <asp:BoundField DataField="Id" HeaderText="Id" />
                            <asp:BoundField DataField="File Name" HeaderText="File Name" />
                            <asp:BoundField DataField="Uploaded date" HeaderText="Uploaded date" />
                            <asp:BoundField DataField="File Size" HeaderText="File Size" />
                        </Columns>
                    </asp:GridView>
                </ContentTemplate>
            </asp:UpdatePanel>
        </div>

        <div id="Reports" class="tabcontent">
            <asp:UpdatePanel ID="UpdatePanel7" runat="server">
                <Triggers>
                    <asp:PostBackTrigger ControlID="GridView3" />
                </Triggers>
                <ContentTemplate>
                    Client:
                    <asp:DropDownList ID="DropDownListC" runat="server" DataSourceID="SqlDataSource4" DataTextField="Name" DataValueField="Id" AutoPostBack="true" OnSelectedIndexChanged="DropDownListC_SelectedIndexChanged"></asp:DropDownList>
                    <asp:Button ID="Button_refreshclient" runat="server" Text="Refresh" OnClick="Button_refreshclient_Click" />
                    <asp:Label ID="Label_clientid" runat="server"></asp:Label>
                    <asp:Button ID="btn_Getreport" runat="server" Text="Get report" OnClick="btn_Getreport_Click" />
                    <asp:Button ID="btn_delete" runat="server" Text="Delete sent phones" OnClick="btn_delete_Click" />
                    <asp:UpdateProgress ID="UpdateProgress2" runat="server" AssociatedUpdatePanelID="UpdatePanel7">
                        <ProgressTemplate>Loading...</ProgressTemplate>
                    </asp:UpdateProgress>
                    <asp:SqlDataSource ID="SqlDataSource7" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [Id], [Report Name], [Report date], [Size], [RecordCount] FROM [Reports] ORDER BY [Id]"></asp:SqlDataSource>
                    <asp:Label ID="Label_existandnotCount" runat="server"></asp:Label>
                    <asp:GridView ID="GridView3" runat="server" DataSourceID="SqlDataSource7" AutoGenerateColumns="false"
                        OnRowCommand="GridView3_RowCommand" OnRowDataBound="GridView3_RowDataBound" OnRowDeleting="GridView3_RowDeleting">
                        <Columns>
                            <asp:BoundField DataField="Id" HeaderText="Id" />
                            <asp:BoundField DataField="Report Name" HeaderText="Report Name" />
                            <asp:BoundField DataField="Report date" HeaderText="Report date" />
                            <asp:BoundField DataField="Size" HeaderText="Size" />
                            <asp:BoundField DataField="RecordCount" HeaderText="RecordCount" />
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:LinkButton ID="LinkButton_download" runat="server" CommandName="downloadFile" CommandArgument='<%# Eval("Report Name") %>' Text="Download" />
                                    <asp:LinkButton ID="LinkButton_delete" runat="server" CommandName="deleteFile" CommandArgument='<%# Eval("Id") + "," + Eval("Report Name") %>' Text="Delete" />
                                </ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </ContentTemplate>
            </asp:UpdatePanel>
        </div>

        <div id="PullData" class="tabcontent">
            <asp:UpdatePanel ID="UpdatePanel10" runat="server">
                <Triggers>
                    <asp:PostBackTrigger ControlID="GridView8" />
                </Triggers>
                <ContentTemplate>
                    Campaign:
                    <asp:DropDownList ID="DropDownList_Campaign_ID" runat="server" DataSourceID="SqlDataSource_Campaign_ID" DataTextField="Campaign Name" DataValueField="Campaign ID" AutoPostBack="true" OnSelectedIndexChanged="DropDownList_Campaign_ID_SelectedIndexChanged"></asp:DropDownList>
                    <asp:Button ID="Button2" runat="server" Text="Refresh" OnClick="Button2_Click" />
                    <asp:Label ID="Label3" runat="server"></asp:Label><br />
                    Leader:
                    <asp:DropDownList ID="DropDownList_users" runat="server" DataSourceID="SqlDataSource_users" DataTextField="User Name" DataValueField="ID" AutoPostBack="true" OnSelectedIndexChanged="DropDownList_users_SelectedIndexChanged"></asp:DropDownList>
                    <asp:Button ID="Button5" runat="server" Text="Refresh" OnClick="Button5_Click" />
                    <asp:Label ID="Label4" runat="server"></asp:Label><br />
                    Sub-user:
                    <asp:DropDownList ID="DropDownList_Users_under" runat="server" DataSourceID="SqlDataSource_userunder" DataTextField="User Name" DataValueField="ID" AutoPostBack="true" OnSelectedIndexChanged="DropDownList_Users_under_SelectedIndexChanged"></asp:DropDownList>
                    <asp:Button ID="Button6" runat="server" Text="Refresh" OnClick="Button6_Click" />
                    <asp:Label ID="Label5" runat="server"></asp:Label><br />
                    <asp:CheckBox ID="CheckBox_GetAllCampaign" runat="server" Text="All campaigns" AutoPostBack="true" OnCheckedChanged="CheckBox_GetAllCampaign_CheckedChanged" />
                    <asp:CheckBox ID="CheckBox_UserLeader" runat="server" Text="Leader" />
                    <asp:Button ID="Button_GetSentFile" runat="server" Text="Get file" OnClick="Button_GetSentFile_Click" />
                    <asp:Button ID="Button4" runat="server" Text="Refresh" />
                    <asp:UpdateProgress ID="UpdateProgress3" runat="server" AssociatedUpdatePanelID="UpdatePanel10">
                        <ProgressTemplate>Loading...</ProgressTemplate>
                    </asp:UpdateProgress>
                    <asp:SqlDataSource ID="SqlDataSource_DataSent" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [Id], [FileName], [FileDate], [Size] FROM [DataSent] ORDER BY [Id]"></asp:SqlDataSource>
                    <asp:SqlDataSource ID="SqlDataSource_Campaign_ID" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT DISTINCT [Campaign ID], [Campaign Name] FROM [tb_temb] ORDER BY [Campaign ID]"></asp:SqlDataSource>
                    <asp:SqlDataSource ID="SqlDataSource_userunder" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [ID], [User Name] FROM [Users_under] ORDER BY [ID]"></asp:SqlDataSource>
                    <asp:SqlDataSource ID="SqlDataSource_users" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [ID], [User Name] FROM [Users] ORDER BY [ID]"></asp:SqlDataSource>
                    <asp:GridView ID="GridView8" runat="server" DataSourceID="SqlDataSource_DataSent" AutoGenerateColumns="false" OnRowCommand="GridView8_RowCommand">
                        <Columns>
                            <asp:BoundField DataField="Id" HeaderText="Id" />
                            <asp:BoundField DataField="FileName" HeaderText="File Name" />
                            <asp:BoundField DataField="FileDate" HeaderText="Date" />
                            <asp:BoundField DataField="Size" HeaderText="Size" />
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:LinkButton ID="LinkButton_download" runat="server" CommandName="downloadFile" CommandArgument='<%# Eval("FileName") %>' Text="Download" />
                                    <asp:LinkButton ID="LinkButton_delete" runat="server" CommandName="deleteFile" CommandArgument='<%# Eval("Id") + "," + Eval("FileName") %>' Text="Delete" />
                                </ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel11" runat="server">
                <Triggers>
                    <asp:PostBackTrigger ControlID="GridView9" />
                </Triggers>
                <ContentTemplate>
                    <asp:Button ID="Button_GetNotSentFile" runat="server" Text="Get not-sent file" OnClick="Button_GetNotSentFile_Click" />
                    <asp:SqlDataSource ID="SqlDataSource_DataNotSent" runat="server" ConnectionString="<%$ ConnectionStrings:dbomabdoConnectionString %>"
                        SelectCommand="SELECT [Id], [FileName], [FileDate], [Size] FROM [DataNotSent] ORDER BY [Id]"></asp:SqlDataSource>
                    <asp:Label ID="Label6" runat="server"></asp:Label>
                    <asp:UpdateProgress ID="UpdateProgress4" runat="server" AssociatedUpdatePanelID="UpdatePanel11">
                        <ProgressTemplate>Loading...</ProgressTemplate>
                    </asp:UpdateProgress>
                    <asp:GridView ID="GridView9" runat="server" DataSourceID="SqlDataSource_DataNotSent" AutoGenerateColumns="false" OnRowCommand="GridView9_RowCommand">
                        <Columns>
                            <asp:BoundField DataField="Id" HeaderText="Id" />
                            <asp:BoundField DataField="FileName" HeaderText="File Name" />
                            <asp:BoundField DataField="FileDate" HeaderText="Date" />
                            <asp:BoundField DataField="Size" HeaderText="Size" />
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:LinkButton ID="LinkButton_download" runat="server" CommandName="downloadFile" CommandArgument='<%# Eval("FileName") %>' Text="Download" />
                                    <asp:LinkButton ID="LinkButton_delete" runat="server" CommandName="deleteFile" CommandArgument='<%# Eval("Id") + "," + Eval("FileName") %>' Text="Delete" />
                                </ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </ContentTemplate>
            </asp:UpdatePanel>
        </div>
    </form>
</body>
</html>
