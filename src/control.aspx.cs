using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Globalization;



namespace whatslink
{
    public partial class control : System.Web.UI.Page
    {
        /// <summary>
        /// The connection string is read when each page instance is created. A missing entry makes
        /// ConnectionStrings return null, and ToString then throws before Page_Load runs.
        /// </summary>
        string connectionstring = System.Configuration.ConfigurationManager.ConnectionStrings["dbomabdoConnectionString"].ToString();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Every first load starts from an empty session. Credentials must then come from
                // the query string, so id, user and pid from an earlier login are not carried
                // over.
                Session.Clear();
                try
                {

                    string user;
                    string password;
                    user = Request.QueryString["user"];
                    password = Request.QueryString["password"];
                    try
                    {
                        // Count covers every query key, not just pid. For example,
                        // ?user=a&password=b&x=1 takes this branch with pid null, which is then
                        // bound as "".
                        if (Request.QueryString.Count >= 3)
                        {
                            string pid = Request.QueryString["pid"];
                            string id = "";
                            SqlConnection conn = new SqlConnection(connectionstring);
                            if (conn.State == ConnectionState.Open) conn.Close();
                            conn.Open();
                            string CommandString = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Pid] FROM [Users_under] where [User Name] = @user and [Pass Word]=@password and [Pid]=@pid;";
                            SqlCommand sqlco = new SqlCommand(CommandString, conn);
                            sqlco.CommandType = CommandType.Text;
                            // Null query values are bound as "". A parameter whose value is null
                            // is treated as not supplied, and the command would fail.
                            sqlco.Parameters.AddWithValue("@user", user ?? "");
                            sqlco.Parameters.AddWithValue("@password", password ?? "");
                            sqlco.Parameters.AddWithValue("@pid", pid ?? "");
                            SqlDataReader dr = sqlco.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                id = dr[0].ToString();
                                // User and password are replaced with the stored values. The
                                // comparison in the per-request check below is ordinal against
                                // exactly these session values.
                                user = dr[1].ToString();
                                password = dr[2].ToString();
                                Session.Add("id", id);
                                Session.Add("user", user);
                                Session.Add("password", password);
                                Session.Add("pid", pid);


                                conn.Close();
                                // Redirect with false sets the Location without aborting the
                                // thread. The return is what stops the rest of Page_Load,
                                // including the per-request check below.
                                HttpContext.Current.ApplicationInstance.CompleteRequest();
                                // Each value is escaped separately so that characters such as & or
                                // = stay inside their own query value.
                                Response.Redirect("Send.aspx/?pid=" + Uri.EscapeDataString(pid) + "&user=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(password), false);
                                return;
                            }
                            else
                            {
                                conn.Close();
                                HttpContext.Current.ApplicationInstance.CompleteRequest();
                                Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                                return;
                            }
                        }
                        string id1 = "";
                        SqlConnection conn1 = new SqlConnection(connectionstring);
                        if (conn1.State == ConnectionState.Open) conn1.Close();
                        conn1.Open();
                        string CommandString1 = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Login Date],[Permissions] FROM [Users] where [User Name]=@user and [Pass Word]=@password ;";
                        SqlCommand sqlco1 = new SqlCommand(CommandString1, conn1);
                        sqlco1.CommandType = CommandType.Text;
                        sqlco1.Parameters.AddWithValue("@user", user ?? "");
                        sqlco1.Parameters.AddWithValue("@password", password ?? "");
                        SqlDataReader dr1 = sqlco1.ExecuteReader();
                        if (dr1.HasRows)
                        {
                            dr1.Read();
                            id1 = dr1[0].ToString();
                            user = dr1[1].ToString();
                            password = dr1[2].ToString();
                            // Column 4 is Permissions, compared as text, so "01" or " 1" do not
                            // count as "1".
                            string loginPermission = dr1[4].ToString();

                            Session.Add("id", id1);
                            Session.Add("user", user);
                            Session.Add("password", password);




                            conn1.Close();
                            HttpContext.Current.ApplicationInstance.CompleteRequest();
                            // With permission "1" nothing is redirected here. Control falls
                            // through to the per-request check, which reads the same row again.
                            if (loginPermission != "1")
                            {
                                Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                                return;
                            }
                        }
                        else
                        {
                            conn1.Close();
                            HttpContext.Current.ApplicationInstance.CompleteRequest();
                            Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                            return;
                        }
                        // This is reached only on the success path. conn1 is already closed at
                        // that point, and Close on a closed SqlConnection does nothing.
                        conn1.Close();


                    }
                    catch (Exception ex)
                    {
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                        // An error raised in the first-load block still falls through to the
                        // per-request check below.
                        Response.Redirect("Error.aspx?error=" + ex.Message, false);
                    }
                }
                catch (Exception ex2)
                {
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                    Response.Redirect("Error.aspx?error=" + ex2.Message, false);

                }
            }



            // This check runs on every request, postbacks included. It also runs after the
            // first-load block whenever that block did not return. It queries only [Users], so a
            // session built from [Users_under] does not find a row here and is sent to Error.aspx.
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();
                string CommandString = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Login Date],[Permissions] FROM [Users] where [User Name]=@user and [Pass Word]=@password ;";
                SqlCommand sqlco = new SqlCommand(CommandString, conn);
                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@user", Session["user"]?.ToString() ?? "");
                sqlco.Parameters.AddWithValue("@password", Session["password"]?.ToString() ?? "");
                SqlDataReader dr = sqlco.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    string user = dr[1].ToString();
                    string password = dr[2].ToString();
                    string loginPermission = dr[4].ToString();


                    // The SQL match follows the column collation, while != here is an ordinal
                    // comparison. A row that matched only through collation rules, such as a
                    // different letter case, is still rejected. Only a Permissions value of
                    // exactly "1" passes.
                    if (user != Session["user"].ToString() || password != Session["password"].ToString() || loginPermission != "1")
                    {
                        conn.Close();
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                        // The true argument ends the request by aborting the thread, so no return
                        // is needed after it. The filter at the catch below lets that abort pass.
                        Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", true);
                    }
                }
                else
                {
                    conn.Close();
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                    Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", true);
                    return;
                }
                conn.Close();
            }
            catch (Exception ex2) when (!(ex2 is System.Threading.ThreadAbortException))
            {
                HttpContext.Current.ApplicationInstance.CompleteRequest();
                Response.Redirect("Error.aspx?error=" + Uri.EscapeDataString(ex2.Message), true);

            }

        }

        protected void LinkButton1_Click(object sender, EventArgs e)
        {

        }


        protected void gridview1_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {

        }

        protected void gridview1_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {


            // GridView HTML-encodes the cell text, so it is decoded before building the path:
            // "a&amp;b.txt" becomes "a&b.txt". File.Delete does not throw when the file itself is
            // missing.
            string path = Server.MapPath("~/upload/") + HttpUtility.HtmlDecode(gridview1.Rows[e.RowIndex].Cells[2].Text);
            System.IO.File.Delete(path);
        }

        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // DropDownList1.Text is the selected file name listed from ~/upload/. The count
            // includes blank lines.
            string path = Server.MapPath("~/upload/" + DropDownList1.Text);
            string[] readText = System.IO.File.ReadAllLines(path, System.Text.Encoding.UTF8);

            Label_rowcount.Text = readText.Length.ToString();

        }

        protected void DropDownList1_Load(object sender, EventArgs e)
        {

        }

        protected void btn_loadfiles_Click(object sender, EventArgs e)
        {
            string folderurl = Server.MapPath("~/upload/");
            // GetFiles does not guarantee any order, so the list order can vary between calls.
            string[] filePaths = Directory.GetFiles(folderurl);
            DropDownList1.Items.Clear();
            for (int i = 0; i < filePaths.Length; i++)
            {

                string file = Path.GetFileName(filePaths[i]);

                DropDownList1.Items.Add(file);

            }

            // This shows the line count for whichever file is now selected.
            DropDownList1_SelectedIndexChanged(sender, e);
        }

        protected void btn_refresh_Click(object sender, EventArgs e)
        {
            gridview1.DataBind();
        }

        /// <summary>
        /// The next campaign number is the stored maximum plus one. For example, a maximum of 41
        /// gives 42 and "Acme_42". An aggregate without GROUP BY always returns one row, so the
        /// else branch is never taken. On an empty table MAX is NULL, int.Parse("") throws and the
        /// exception is swallowed, so comp stays 0 and the result is 1.
        /// </summary>
        protected void btn_refreshclient_Click(object sender, EventArgs e)
        {
            DropDownList2.DataBind();

            // This runs first so the label updates. The TextBox_to it builds from the old
            // TextBox_from is overwritten below with the new number.
            DropDownList2_SelectedIndexChanged(sender, e);
            int comp = 0;
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "SELECT TOP (1) max([Campaign ID])as [comp] FROM [PhonesMs];";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;



                SqlDataReader dr = sqlco.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();


                    comp = int.Parse(dr[0].ToString());
                }
                else
                {

                    conn.Close();

                    return;

                }
                conn.Close();
            }
            catch (Exception ex)
            {


            }

            comp = comp + 1;
            TextBox_from.Text = comp.ToString();
            TextBox_to.Text = DropDownList2.SelectedItem?.ToString() + "_" + comp.ToString();


        }

        protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null SelectedItem prints as empty. TextBox_to becomes client name, "_" and the
            // campaign number, for example "Acme_42".
            Label_clientvalue.Text = "Id: " + DropDownList2.SelectedValue + " - Name: " + DropDownList2.SelectedItem?.ToString();

            TextBox_to.Text = DropDownList2.SelectedItem?.ToString() + "_" + TextBox_from.Text;
        }

        protected void btn_refreshusers_Click(object sender, EventArgs e)
        {

            DropDownList3.DataBind();
            DropDownList3_SelectedIndexChanged(sender, e);
        }

        protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
        {
            Label_uservalue.Text = "Id: " + DropDownList3.SelectedValue + " - Name: " + DropDownList3.SelectedItem?.ToString();
        }

        /// <summary>
        /// This inserts one [tb_temb] row from the current selections. Pressing it twice inserts
        /// two rows unless the table rejects them. GridView2 is rebound only if the insert
        /// succeeded.
        /// </summary>
        protected void btn_AddUser_Click(object sender, EventArgs e)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "insert into [tb_temb]([User id],[User name],[Campaign ID],[Campaign Name],[Client ID])values(@userid,@username,@campaignid,@campaignname,@clientid)";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@userid", DropDownList3.SelectedValue);
                sqlco.Parameters.AddWithValue("@username", DropDownList3.SelectedItem?.ToString() ?? "");
                sqlco.Parameters.AddWithValue("@campaignid", TextBox_from.Text);
                sqlco.Parameters.AddWithValue("@campaignname", TextBox_to.Text);
                sqlco.Parameters.AddWithValue("@clientid", DropDownList2.SelectedValue);
                sqlco.ExecuteNonQuery();




                conn.Close();
                GridView2.DataBind();
            }
            catch(Exception ex)
            {

            }




        }

        /// <summary>
        /// This loads one campaign. It stops if the campaign ID already exists in [PhonesMs], and
        /// it proceeds if that check itself throws. It then reads and clears the pending attachment
        /// paths and inserts one [PhonesMs] row per non-blank line of the selected upload file.
        /// </summary>
        protected void btn_Addcomp_Click(object sender, EventArgs e)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "SELECT TOP (1) [Campaign ID] FROM [PhonesMs] where [Campaign ID]=@campaignid;";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@campaignid", TextBox_from.Text);



                SqlDataReader dr = sqlco.ExecuteReader();
                if (dr.HasRows)
                {
                    conn.Close();
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                    // This restores the button and panel before returning, so an existing campaign
                    // leaves the form as it was and inserts no rows.
                    btn_Addcomp.Enabled = true;
                    addcompdata.Style["display"] = "block";
                    return;
                }
                conn.Close();
            }
            catch (Exception ex)
            {


            }

            // This is disabled for the rest of this request and re-enabled at the end. If an
            // exception escapes in between, for example from ReadAllLines, the page renders with
            // the button still disabled.
            btn_Addcomp.Enabled = false;
            string Picture_path = "";
            string Video_path = "";
            string File_path = "";


            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                // There is no ORDER BY, so with several rows it is not defined which one is read.
                // Positions 1 to 3 follow the column order of [tb_files]; reordering the columns
                // changes which path lands in which variable.
                string CommandString = "SELECT TOP (1) * FROM [tb_files]";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;

                SqlDataReader dr = sqlco.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    Picture_path = dr[1].ToString();
                    Video_path = dr[2].ToString();
                    File_path = dr[3].ToString();
                }
                conn.Close();
            }
            catch (Exception ex)
            {

            }





            //Clear file records
            try
                {
                    SqlConnection conn = new SqlConnection(connectionstring);
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Open();



                    // This clears every row, even when the read above failed, so the attachment
                    // paths in this request may be empty. The same paths are not offered to a
                    // later campaign.
                    string CommandString = "delete  FROM [tb_files]";

                    SqlCommand sqlco = new SqlCommand(CommandString, conn);

                    sqlco.CommandType = CommandType.Text;
                
                    sqlco.ExecuteNonQuery();



                    conn.Close();
                
                }
                catch (Exception ex)
                {

                }

            string clientid = DropDownList2.SelectedValue;
            string filename = Server.MapPath("~/upload/" + DropDownList1.Text);
            string[] afterText = (System.IO.File.ReadAllLines(filename, System.Text.Encoding.UTF8));
            int len = afterText.Length;
            string message = TextBox_message.Text;
            int cc = 0;
            int failed = 0;
            for (int j = 0; j < len; j++)
            {
                
                // Blank and whitespace-only lines are skipped. The row count shown by
                // DropDownList1_SelectedIndexChanged includes them, so "Loaded Count" can be
                // lower. For example, 10 lines with 2 blank give 8.
                if (afterText[j].Trim() != "")
                {

                    string userid = "0";
                    // This is parsed inside the loop but before the try. A non-numeric
                    // TextBox_from therefore ends the whole handler instead of counting as a
                    // failed row.
                    int comp = int.Parse(TextBox_from.Text);
                    // Split always returns at least one element, so index 0 exists. Only the first
                    // comma field is stored, without trimming: " 555,John" stores " 555" and the
                    // name is dropped.
                    string[] usersPhonelist = afterText[j].Split(',');
                    try
                    {
                        using SqlConnection conn = new SqlConnection(connectionstring);
                        if (conn.State == ConnectionState.Open) conn.Close();
                        conn.Open();



                        // New rows start unsent and unchecked, with User ID "0", User under id 0
                        // and a placeholder sent time. Day and month are both 1, so day-first and
                        // month-first parsing give the same date.
                        string CommandString = "insert into [PhonesMs]([Phones],[Name],[Client ID],[User ID],[User under id],[Sent Time],[Sent],[Message],[Campaign ID],[Bind],[Exist],[Picture],[Video],[File])values(@phone,'',@clientid,@userid,0,N'1-1-2000','false',@message,@campaignid,'false','false',@picture,@video,@file)";

                        SqlCommand sqlco = new SqlCommand(CommandString, conn);

                        sqlco.CommandType = CommandType.Text;
                        sqlco.Parameters.AddWithValue("@phone", usersPhonelist[0]);
                        sqlco.Parameters.AddWithValue("@clientid", clientid);
                        sqlco.Parameters.AddWithValue("@userid", userid);
                        sqlco.Parameters.AddWithValue("@message", message);
                        sqlco.Parameters.AddWithValue("@campaignid", comp);
                        sqlco.Parameters.AddWithValue("@picture", Picture_path);
                        sqlco.Parameters.AddWithValue("@video", Video_path);
                        sqlco.Parameters.AddWithValue("@file", File_path);

                        sqlco.ExecuteNonQuery();

                        // Each row uses its own connection and is counted on its own. Rows
                        // inserted before a failure stay inserted.
                        cc++;
                        Label_Loaded_count.Text = "Loaded Count: " + cc;
                        conn.Close();
                    }
                    catch (Exception ex)
                    {
                        failed++;
                        // Only the most recent exception message is shown, not one message per
                        // failed row.
                        Label_Loaded_count.Text = "Loaded Count: " + cc + ", not loaded: " + failed + " (" + ex.Message + ")";
                    }
                }
            }
            HttpContext.Current.ApplicationInstance.CompleteRequest();
            btn_Addcomp.Enabled = true;
            addcompdata.Style["display"] = "block";

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // A DateTime built from calendar fields is converted from that calendar. For Gregorian
            // fields this gives the same instant as DateTime.Now.
            GregorianCalendar cc = new GregorianCalendar(GregorianCalendarTypes.USEnglish);

            // DateTime.Now is read once per field, so the parts can come from different moments. A
            // read at 12:59:59.999 followed by one at 13:00:00.000 mixes the two.
            DateTime gc = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, cc);

            
            TextBox_message0.Text += "now dat :" + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff") + Environment.NewLine ;


            TextBox_message0.Text += "calender date :" + gc.ToString() + Environment.NewLine;

            try
            {
                HijriCalendar sc = new HijriCalendar();

                DateTime hc = DateTime.Now;

                TextBox_message0.Text += "Hijricalender date :" + sc.GetDayOfMonth(hc) + "/" + sc.GetMonth(hc) + "/" + sc.GetYear(hc) + " " + hc.ToString("HH:mm:ss") + Environment.NewLine;

            }
            catch(Exception ss)
            {
                TextBox_message.Text += ss.Message;
            }




        }

        protected void Button_getlink_Click(object sender, EventArgs e)
        {

        }

        protected void btn_send_Click(object sender, EventArgs e)
        {
            try
            {
                string user;
                string password;
                user = Request.QueryString["user"];
                password = Request.QueryString["password"];
                // Only user and password are forwarded; pid is not passed on. Missing values
                // become "".
                Response.Redirect("Send.aspx/?user=" + Uri.EscapeDataString(user ?? "") + "&password=" + Uri.EscapeDataString(password ?? ""), false);
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            catch (Exception ex)
            {
                HttpContext.Current.ApplicationInstance.CompleteRequest();
                Response.Redirect("Error.aspx?error=" + ex.Message, false);
            }

        }

        protected void Button_refreshclient_Click(object sender, EventArgs e)
        {
            DropDownListC.DataBind();
            DropDownListC_SelectedIndexChanged(sender, e);
            Loagriddata();
        }
        private void Loagriddata()
        {
        }

        protected void DropDownListC_SelectedIndexChanged(object sender, EventArgs e)
        {

            Label_clientid.Text = "Id: " + DropDownListC.SelectedValue + " - Name: " + DropDownListC.SelectedItem?.ToString();
            
            try
            {
                string co = "";
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();


                // Both counts come back in a single row. COUNT never returns NULL, so an unknown
                // client shows 0 and 0.
                string CommandString = "SELECT  (select count([int])  FROM [PhonesMs] where [Client ID]=@clientid and [Sent]='true' and [Exist]='true')as [Exist],(select count([int])  FROM [PhonesMs] where [Client ID]=@clientid and [Sent]='true' and [Exist]='false')as [not Exist];";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@clientid", DropDownListC.SelectedValue);



                SqlDataReader dr = sqlco.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    co = dr[0].ToString();
                    Label_clientid.Text += " - Total Exist Count = " + co + " - Not Exist Count = " + dr[1].ToString();
                }
                else
                {

                    conn.Close();

                    return;

                }
                conn.Close();
            }
            catch (Exception ex)
            {


            }

        }

        protected void Label1_Click(object sender, EventArgs e)
        {

        }

        protected void GridView3_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void gridview1_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }



        /// <summary>
        /// The path is resolved with MapPath relative to this page's folder. A missing file leaves
        /// the response untouched, and the page renders normally.
        /// </summary>
        public void DownloadFile(string filePath)
        {
            if (File.Exists(Server.MapPath(filePath)))
            {
                // Spaces become %20 so the unquoted filename in the header is not cut at the first
                // space.
                string fileName = System.IO.Path.GetFileName(filePath).Replace(" ", "%20");
                Response.ContentType = "application/octet-stream";
                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                // Clear drops any buffered page output but keeps the headers set above, so only
                // the file bytes follow them.
                Response.Clear();
                Response.WriteFile(Server.MapPath(filePath));
                Response.Flush();
                Response.SuppressContent = true; // Mono's End() may return and let the page render after the file
                Response.End();
            }
        }
        /// <summary>
        /// This is the folder that DeleteFile combines with the file name.
        /// </summary>
        private string UPLOADFOLDER = "Report";
        /// <summary>
        /// This reports the result as text for the alert and never throws: "File Deleted", "File
        /// Not Found", or an exception message.
        /// </summary>
        public string DeleteFile(String FileName)
        {
            String outerrorString = "";
            try
            {
                String filePath = System.IO.Path.Combine(UPLOADFOLDER, FileName);
                if (File.Exists(Server.MapPath(filePath)))
                {
                    File.Delete(Server.MapPath(filePath));
                    outerrorString = "File Deleted";
                }
                else
                {
                    outerrorString = "File Not Found";
                }
            }
            catch (Exception ex)
            {
                outerrorString = ex.Message;
            }
            return outerrorString;
        }
        protected void GridView3_RowCommand(object sender, GridViewCommandEventArgs e)
        {

            // For deleteFile the argument is "id,fileName". A name containing a comma is cut
            // short: "7,Report a,b.txt" gives "Report a". For downloadFile the whole argument is
            // the file name.
            switch (e.CommandName)
            {
                case "deleteFile":
                    string[] split;
                    split = e.CommandArgument.ToString().Split(',');
                    // This must be set before DeleteFile is called. The field is shared by the
                    // three grids' delete commands, and a new page instance resets it to "Report"
                    // on each request.
                    UPLOADFOLDER = "Report";
                    String errorString = DeleteFile(split[1]);
                    // JavaScriptStringEncode keeps quotes and line breaks in the message inside
                    // the alert string literal.
                    ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "clentscript", "alert('" + HttpUtility.JavaScriptStringEncode(errorString) + "');", true);
                    // The file is removed before the row is deleted. A file that is already
                    // missing still gets its row deleted.
                    SqlConnection conn = new SqlConnection(connectionstring);
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Open();



                    string CommandString = "Delete FROM [Reports] where [Id]=@id";

                    SqlCommand sqlco = new SqlCommand(CommandString, conn);

                    sqlco.CommandType = CommandType.Text;
                    sqlco.Parameters.AddWithValue("@id", split[0]);

                    sqlco.ExecuteNonQuery();



                    conn.Close();
                    GridView3.DataBind();

                    Loagriddata();



                    try
                    {

                        if (conn.State == ConnectionState.Open) conn.Close();
                        conn.Open();



                        // The sums cover all reports, not just one client. A report whose name
                        // contains "NotExist" counts as not-exist, so a client name containing
                        // that text also moves its exist report into the second sum.
                        CommandString = " select (select sum([RecordCount])as hm FROM [Reports] where [Report Name] not like'%NotExist%') as exist, (select sum([RecordCount])as countrecord FROM [Reports] where [Report Name] like'%NotExist%') as notexist";

                        sqlco = new SqlCommand(CommandString, conn);

                        sqlco.CommandType = CommandType.Text;



                        SqlDataReader dr = sqlco.ExecuteReader();
                        if (dr.HasRows)
                        {
                            dr.Read();


                            // SUM over no rows is NULL, which prints as empty, for example "Exist
                            // count: ,\t Not Exist count: 12".
                            Label_existandnotCount.Text = String.Format("Exist count: {0},\t Not Exist count: {1}", dr[0].ToString(), dr[1].ToString());
                        }
                        else
                        {
                            dr.Close();
                            conn.Close();

                            return;

                        }
                        dr.Close();
                        conn.Close();
                    }
                    catch (Exception ex)
                    {


                    }
                    break;
                case "downloadFile":
                    String FileURL = "Report";

                    String filePath = System.IO.Path.Combine(FileURL, e.CommandArgument.ToString());
                    DownloadFile(filePath);
                    break;
            }

            return;
        }


        /// <summary>
        /// This runs three stages: the exist report, the not-exist report and the totals. When a
        /// query returns no rows, goto skips the file measurement and the [Reports] insert for that
        /// stage, and no file is created.
        /// </summary>
        protected void btn_Getreport_Click(object sender, EventArgs e)
        {

            try
            {

                int count = 0;
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();


                string CommandString = "SELECT [Phones],[Sent Time] FROM [PhonesMs] where [Client ID]=@clientid  and [Sent]='true' and [Exist]='true';";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@clientid", DropDownListC.SelectedValue);



                SqlDataReader dr = sqlco.ExecuteReader();
                // The name is "Report " followed by the client name and the timestamp, with no
                // separator between them. Dots replace the colons that Windows file names cannot
                // hold. Two clicks within the same second append to the same file.
                string filename = Server.MapPath("~/Report/Report ") + DropDownListC.SelectedItem?.ToString() + DateTime.Now.AddHours(10).ToString("dd-MM-yyyy HH.mm.ss") + ".txt";
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        string phone = dr[0].ToString();
                        string sentdate = dr[1].ToString();
                        DateTime sentdat;
                        // ToString and Convert.ToDateTime both use the current culture. When the
                        // column returns a DateTime, the default ToString drops milliseconds, so
                        // .fff prints 000.
                        sentdat = Convert.ToDateTime(sentdate);
                        string lineappend = phone + "\t" + sentdat.ToString("dd/MM/yyyy HH:mm:ss.fff") + Environment.NewLine;
                        // The file is reopened and appended for each row. A failure partway
                        // through leaves a partial file with no [Reports] row.
                        File.AppendAllText(filename, lineappend, Encoding.UTF8);
                        count++;
                    }
                }
                else
                {

                    conn.Close();
                    goto NotExist;
                }
                conn.Close();

                // Sizes use powers of 1024. For example, 1,572,864 bytes gives "1.5 Mb", 2,048
                // gives "2 Kb" and 500 gives "500 Bytes". The initial "0 bytes" is always
                // replaced.
                FileInfo ff = new FileInfo(filename);
                double b = ff.Length;//bytes
                string sizefile = "0 bytes";
                if ((b / 1024.0 / 1024.0) >= 1)//MB
                {
                    sizefile = Math.Round(b / 1024.0 / 1024.0, 2).ToString() + " Mb";
                }
                else
                {

                    if ((b / 1024.0) >= 1)//KB
                    {
                        sizefile = Math.Round(b / 1024.0, 2).ToString() + " Kb";
                    }
                    else  //bytes
                    {

                        sizefile = b.ToString() + " Bytes";
                    }

                }



                try
                {
                    conn = new SqlConnection(connectionstring);
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Open();

                    // Only the bare file name is stored. Download and delete rebuild the path
                    // under "Report".
                    filename = Path.GetFileName(filename);

                    CommandString = "insert into [Reports]([Report Name],[Report date],[Size],[RecordCount])values(@name,@date,@size,@count)";

                    sqlco = new SqlCommand(CommandString, conn);

                    sqlco.CommandType = CommandType.Text;
                    sqlco.Parameters.AddWithValue("@name", filename);
                    // This value is month-first while the file name is day-first. Both are shifted
                    // by the same 10 hours, so they describe the same moment.
                    sqlco.Parameters.AddWithValue("@date", DateTime.Now.AddHours(10).ToString("MM/dd/yyyy HH:mm:ss.fff"));
                    sqlco.Parameters.AddWithValue("@size", sizefile);
                    sqlco.Parameters.AddWithValue("@count", count);

                    sqlco.ExecuteNonQuery();




                    conn.Close();
                    GridView3.DataBind();

                    Loagriddata();
                }
                catch (Exception ex)
                {

                }

            }
            catch (Exception ex)
            {

            }

            //Not Exist
            NotExist:
            try
            {
                int count = 0;
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();


                string CommandString = "SELECT [Phones],[Sent Time] FROM [PhonesMs] where [Client ID]=@clientid  and [Sent]='true' and [Exist]='false';";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@clientid", DropDownListC.SelectedValue);



                SqlDataReader dr = sqlco.ExecuteReader();
                // The name differs from the exist report only by its "NotExist.txt" suffix, which
                // the totals query relies on.
                string filename = Server.MapPath("~/Report/Report ") + DropDownListC.SelectedItem?.ToString() + DateTime.Now.AddHours(10).ToString("dd-MM-yyyy HH.mm.ss") + "NotExist.txt";
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        string phone = dr[0].ToString();
                        string phoneresult = phone + Environment.NewLine;
                        File.AppendAllText(filename, phoneresult, Encoding.UTF8);
                        count++;
                    }
                }
                else
                {
                    dr.Close();
                    conn.Close();
                    goto Totals;
                }
                dr.Close();
                conn.Close();

                FileInfo ff = new FileInfo(filename);
                double b = ff.Length;//bytes
                string sizefile = "0 bytes";
                if ((b / 1024.0 / 1024.0) >= 1)//MB
                {
                    sizefile = Math.Round(b / 1024.0 / 1024.0, 2).ToString() + " Mb";
                }
                else
                {

                    if ((b / 1024.0) >= 1)//KB
                    {
                        sizefile = Math.Round(b / 1024.0, 2).ToString() + " Kb";
                    }
                    else  //bytes
                    {

                        sizefile = b.ToString() + " Bytes";
                    }

                }
                try
                {
                    conn = new SqlConnection(connectionstring);
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Open();

                    filename = Path.GetFileName(filename);

                    CommandString = "insert into [Reports]([Report Name],[Report date],[Size],[RecordCount])values(@name,@date,@size,@count)";

                    sqlco = new SqlCommand(CommandString, conn);

                    sqlco.CommandType = CommandType.Text;
                    sqlco.Parameters.AddWithValue("@name", filename);
                    sqlco.Parameters.AddWithValue("@date", DateTime.Now.AddHours(10).ToString("MM/dd/yyyy HH:mm:ss.fff"));
                    sqlco.Parameters.AddWithValue("@size", sizefile);
                    sqlco.Parameters.AddWithValue("@count", count);

                    sqlco.ExecuteNonQuery();




                    conn.Close();

                    GridView3.DataBind();
                    Loagriddata();
                }
                catch (Exception ex)
                {

                }

            }
            catch (Exception ex)
            {

            }



            Totals:
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();

                string CommandString = " select (select sum([RecordCount])as hm FROM [Reports] where [Report Name] not like'%NotExist%') as exist, (select sum([RecordCount])as countrecord FROM [Reports] where [Report Name] like'%NotExist%') as notexist";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;



                SqlDataReader dr = sqlco.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();


                    Label_existandnotCount.Text = String.Format("Exist count: {0},\t Not Exist count: {1}", dr[0].ToString(), dr[1].ToString());
                }
                else
                {
                    dr.Close();
                    conn.Close();

                    return;

                }
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {


            }

        }

        /// <summary>
        /// Only data rows get the hover handlers; the header and footer rows are excluded. The page
        /// script must define eventMouseOver and eventMouseOut.
        /// </summary>
        protected void GridView3_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                e.Row.Attributes.Add("onmouseover", "eventMouseOver(this)");
                e.Row.Attributes.Add("onmouseout", "eventMouseOut(this)");
            }
        }

        /// <summary>
        /// This grid handles only downloadFile, from the Report folder.
        /// </summary>
        protected void GridView4_RowCommand(object sender, GridViewCommandEventArgs e)
        {


            switch (e.CommandName)
            {

                case "downloadFile":
                    String FileURL = "Report";

                    String filePath = System.IO.Path.Combine(FileURL, e.CommandArgument.ToString());
                    DownloadFile(filePath);
                    break;
            }
        }

        protected void TextBox_from_TextChanged(object sender, EventArgs e)
        {
            // This rebinds so GridView2 reflects the new campaign number.
            GridView2.DataBind();
        }

        /// <summary>
        /// The delete and the counter reset use separate connections and no transaction. The
        /// deleted rows stay deleted even if the update fails.
        /// </summary>
        protected void btn_delete_Click(object sender, EventArgs e)
        {
            SqlConnection conn = new SqlConnection(connectionstring);
            if (conn.State == ConnectionState.Open) conn.Close();
            conn.Open();



            string CommandString = "Delete FROM [PhonesMs] where [Client ID]=@clientid  and [Sent]='true';";

            SqlCommand sqlco = new SqlCommand(CommandString, conn);
            sqlco.Parameters.AddWithValue("@clientid", DropDownListC.SelectedValue);

            sqlco.ExecuteNonQuery();
            conn.Close();


            conn = new SqlConnection(connectionstring);
            if (conn.State == ConnectionState.Open) conn.Close();
            conn.Open();



            CommandString = "update [clients] set [Total Messages sent]=0 where [Id]=@clientid ;";

            sqlco = new SqlCommand(CommandString, conn);
            sqlco.CommandType = CommandType.Text;
            sqlco.Parameters.AddWithValue("@clientid", DropDownListC.SelectedValue);



            sqlco.ExecuteNonQuery();

            conn.Close();
        }

        protected void FormView1_PageIndexChanging(object sender, FormViewPageEventArgs e)
        {

        }

        protected void FormView1_PageIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The price is messages sent times 0.035, for example 200 gives 7. If the label text is
        /// not an integer, the parse throws and is swallowed, and LabelPrice keeps its previous
        /// text.
        /// </summary>
        protected void FormView1_DataBound(object sender, EventArgs e)
        {
            try
            {
                Label l = (Label)FormView1.FindControl("Messages_sentLabel");
                if (l == null) return;
                int x = int.Parse(l.Text);

                LabelPrice.Text = "Price: " + (x * 0.035).ToString();
            }
            catch(Exception ss)
            {

            }

        }

        protected void GridView4_RowCommand1(object sender, GridViewCommandEventArgs e)
        {

        }

        protected void GridView4_DataBound(object sender, EventArgs e)
        {

        }

        protected void TextBox_search_user_TextChanged(object sender, EventArgs e)
        {
            GridView4.DataBind();
        }

        protected void GridView4_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This joins cells 3, 4 and 6 by position with commas, using the raw cell text, which
            // is still HTML-encoded.
            HiddenField_link.Value = GridView4.Rows[GridView4.SelectedIndex].Cells[3].Text.Trim() + "," + GridView4.Rows[GridView4.SelectedIndex].Cells[4].Text.Trim() + "," + GridView4.Rows[GridView4.SelectedIndex].Cells[6].Text.Trim();



            string permission = GridView4.Rows[GridView4.SelectedIndex].Cells[6].Text.Trim();
            string normalweb = "https://messaging-panel.example/?user=";
            // Only a Cells[6] value of exactly "1" keeps the first base address. Any other value
            // selects the user.aspx one.
            if (permission!="1") { normalweb = "https://messaging-panel.example/user.aspx?user="; }
            
            // Cells hold HTML-encoded text, so each value is decoded and then URL-escaped:
            // "a&amp;b" becomes "a&b" and then "a%26b".
            TextBox_link.Text = normalweb + Uri.EscapeDataString(HttpUtility.HtmlDecode(GridView4.Rows[GridView4.SelectedIndex].Cells[3].Text.Trim())) + "&password=" + Uri.EscapeDataString(HttpUtility.HtmlDecode(GridView4.Rows[GridView4.SelectedIndex].Cells[4].Text.Trim()));
        }

        /// <summary>
        /// This inserts one [tb_temb] row per user in DropDownList3 by moving SelectedIndex. The
        /// last user stays selected afterwards. A failed row is skipped and the loop continues.
        /// </summary>
        protected void btn_AddUser0_Click(object sender, EventArgs e)
        {

            try
            {
                for (int i = 0; i < DropDownList3.Items.Count; i++)
                {
                    DropDownList3.SelectedIndex = i;
                    try
                    {
                        SqlConnection conn = new SqlConnection(connectionstring);
                        if (conn.State == ConnectionState.Open) conn.Close();
                        conn.Open();



                        string CommandString = "insert into [tb_temb]([User id],[User name],[Campaign ID],[Campaign Name],[Client ID])values(@userid,@username,@campaignid,@campaignname,@clientid)";

                        SqlCommand sqlco = new SqlCommand(CommandString, conn);

                        sqlco.CommandType = CommandType.Text;
                        sqlco.Parameters.AddWithValue("@userid", DropDownList3.SelectedValue);
                        sqlco.Parameters.AddWithValue("@username", DropDownList3.SelectedItem?.ToString() ?? "");
                        sqlco.Parameters.AddWithValue("@campaignid", TextBox_from.Text);
                        sqlco.Parameters.AddWithValue("@campaignname", TextBox_to.Text);
                        sqlco.Parameters.AddWithValue("@clientid", DropDownList2.SelectedValue);
                        sqlco.ExecuteNonQuery();




                        conn.Close();
                    }
                    catch (Exception ex)
                    {

                    }
                }
                GridView2.DataBind();
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// This removes the [tb_temb] rows of the campaign in TextBox_from. GridView2 is rebound
        /// even if the delete failed.
        /// </summary>
        protected void btn_Deleteall_Click(object sender, EventArgs e)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "delete from [tb_temb] where [Campaign ID]=@campaignid";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@campaignid", TextBox_from.Text);
                sqlco.ExecuteNonQuery();




                conn.Close();
            }
            catch (Exception ex)
            {

            }

            GridView2.DataBind();
        }

        /// <summary>
        /// Attachment names are read before the rows are deleted, because no row would remain to
        /// read them from afterwards. One row per campaign is enough, since btn_Addcomp_Click
        /// writes the same paths to every row.
        /// </summary>
        protected void btn_DeleteCampaign_Click(object sender, EventArgs e)
        {
            string F1 =""; string F2 = ""; string F3 = "";
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "select TOP (1) [Picture],[Video],[File] FROM [PhonesMs] where [Campaign ID]=@campaignid";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@campaignid", TextBox_from.Text);




                SqlDataReader dr = sqlco.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();



                    F1 =dr[0].ToString();
                    F2 =   dr[1].ToString();
                    F3 =   dr[2].ToString();
                }

                conn.Close();
            }
            catch (Exception ex)
            {

            }
                //Delete Files

                try
                {
                // GetFileName keeps only the last path segment, so deletion is limited to
                // ~/uploadFiles/. An empty name yields the folder path, which File.Exists reports
                // as false.
                String f1 = Server.MapPath("~/uploadFiles/") + Path.GetFileName(F1);
                String f2 = Server.MapPath("~/uploadFiles/") + Path.GetFileName(F2);
                String f3 = Server.MapPath("~/uploadFiles/") + Path.GetFileName(F3);
                if (System.IO.File.Exists(f1))
                {
                    System.IO.File.Delete(f1);
                }

                if (System.IO.File.Exists(f2))
                {
                    System.IO.File.Delete(f2);
                }
                if (System.IO.File.Exists(f3))
                {
                    System.IO.File.Delete(f3);
                }

            }
            catch (Exception ex)
            {

            }
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "delete from [PhonesMs] where [Campaign ID]=@campaignid";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@campaignid", TextBox_from.Text);
                sqlco.ExecuteNonQuery();




                conn.Close();

                // The campaign's [tb_temb] rows are removed only if the [PhonesMs] delete
                // succeeded.
                btn_Deleteall_Click(sender, e);
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// This empties [tb_temb] and [PhonesMs] and deletes every file in ~/uploadFiles/. The
        /// files are deleted even if the table deletes failed. The file loop has no try, so a file
        /// that cannot be deleted stops it.
        /// </summary>
        protected void btn_DeleteAllCampaign_Click(object sender, EventArgs e)
        {

            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "delete from [tb_temb] ";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.ExecuteNonQuery();




                conn.Close();
            }
            catch (Exception ex)
            {

            }


            GridView2.DataBind();



            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "delete from [PhonesMs] ";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.ExecuteNonQuery();

                conn.Close();
            }
            catch (Exception ex)
            {

            }

            //Delete uploaded files
            System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(Server.MapPath("~/uploadFiles/"));

            foreach (System.IO.FileInfo file in directory.GetFiles()) file.Delete();


        }

        /// <summary>
        /// This deletes every client row and leaves [PhonesMs] untouched.
        /// </summary>
        protected void btn_DeleteAllClients_Click(object sender, EventArgs e)
        {

            //Deleting Clients
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "delete from [clients] ";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.ExecuteNonQuery();




                conn.Close();
            }
            catch (Exception ex)
            {

            }
            FormView2.DataBind();



        }

        protected void Button_Reset_Click(object sender, EventArgs e)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                // This resets the sent counter of every row in [Users].
                string CommandString = "update [Users] set [Messages sent]=0;";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.ExecuteNonQuery();


                conn.Close();
            }
            catch (Exception ex)
            {

            }
            FormView1.DataBind();
            GridView4.DataBind();
        }

        protected void btn_refreshusers0_Click(object sender, EventArgs e)
        {
            DropDownList4.DataBind();
            DropDownList4_SelectedIndexChanged(sender, e);
        }

        protected void DropDownList4_SelectedIndexChanged(object sender, EventArgs e)
        {
            Label_userpvalue.Text = "Id: " + DropDownList4.SelectedValue + " - Name: " + DropDownList4.SelectedItem?.ToString();
        }

        protected void GridView5_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void Button_Reset0_Click(object sender, EventArgs e)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                // This resets only the sub-users whose Pid equals the selected value.
                string CommandString = "update [Users_under] set [Messages sent]=0 where [Pid]=@pid;";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@pid", DropDownList4.SelectedValue);
                sqlco.ExecuteNonQuery();


                conn.Close();
            }
            catch (Exception ex)
            {

            }
            GridView5.DataBind();
        }

        protected void textBox_search_userp_TextChanged(object sender, EventArgs e)
        {
            GridView5.DataBind();
        }

        protected void Button_Reset01_Click(object sender, EventArgs e)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                // This resets the sent counter of every row in [Users_under].
                string CommandString = "update [Users_under] set [Messages sent]=0 ;";

                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.ExecuteNonQuery();


                conn.Close();
            }
            catch (Exception ex)
            {

            }
            GridView5.DataBind();
        }

        protected void Button_SearcPhone_Click(object sender, EventArgs e)
        {
           
            GridView6.DataBind();
                   
        }

        protected void Button_crefresh_Click(object sender, EventArgs e)
        {
            DropDownList5.DataBind();

        }

        /// <summary>
        /// TOP takes a parameter typed Int32, so text that is not a number fails when the data is
        /// selected. ORDER BY NEWID() draws a new random sample on every bind. The inner joins
        /// leave out phones whose User ID or User under id matches no user row.
        /// </summary>
        protected void Button_SearcPhone0_Click(object sender, EventArgs e)
        {
            GridView7.Columns.Clear();
            GridView7.AutoGenerateColumns = true;
            SqlDataSource11.SelectCommand = "select TOP (@top) [PhonesMs].[Campaign ID],[PhonesMs].[Phones],[PhonesMs].[Message],[PhonesMs].[Sent Time],[Users].[User Name] as [Leader],[Users_under].[User Name]  FROM [PhonesMs] inner join [Users] on [PhonesMs].[User ID]= [Users].[ID] inner join  [Users_under] on [PhonesMs].[User under id] = [Users_under].[Id]  where  [Sent]=1 and [Client ID]=@clientid ORDER BY NEWID()";
            SqlDataSource11.SelectParameters.Clear();
            SqlDataSource11.SelectParameters.Add("top", TypeCode.Int32, TextBox_RandomNumber.Text);
            SqlDataSource11.SelectParameters.Add("clientid", DropDownList5.SelectedValue);
            SqlDataSource11.DataBind();

            GridView7.DataSource = SqlDataSource11;
            GridView7.DataBind();
        }

        protected void GridView7_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
        {

        }

        protected void GridView7_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            GridView7.PageIndex = e.NewPageIndex;
            // The query is rebound to change page, so the new page comes from a fresh random
            // sample, not the next rows of the previous one.
            Button_SearcPhone0_Click(sender, e);
        }

        protected void Button_Uplaod_Click(object sender, EventArgs e)
        {
            String fileUrl = "";
            try
            {
                string pict_uploadFolderURL = "~/upload/";
                // "yyy" prints the year with at least three digits, so four-digit years appear in
                // full. Two uploads within the same second share a name, and the later one
                // overwrites the earlier.
                string dd = DateTime.Now.ToString("yyyMMddHHmmss");
                if (FileUpload_Picture.HasFile)
                {
                    // The .jpg extension is applied whatever the uploaded content is.
                    fileUrl = "HM" + dd  + ".jpg";
                    FileUpload_Picture.SaveAs(Server.MapPath(pict_uploadFolderURL + fileUrl));
                }


            }
            catch (Exception ex)
            {

            }



        }

        protected void GridView8_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                switch (e.CommandName)
                {
                    case "deleteFile":
                        string[] split;
                        split = e.CommandArgument.ToString().Split(',');
                        UPLOADFOLDER = "DataSent";
                        String errorString = DeleteFile(split[1]);
                        ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "clentscript", "alert('" + HttpUtility.JavaScriptStringEncode(errorString) + "');", true);
                        SqlConnection conn = new SqlConnection(connectionstring);
                        if (conn.State == ConnectionState.Open) conn.Close();
                        conn.Open();



                        string CommandString = "Delete FROM [DataSent] where [Id]=@id";

                        SqlCommand sqlco = new SqlCommand(CommandString, conn);

                        sqlco.CommandType = CommandType.Text;
                        sqlco.Parameters.AddWithValue("@id", split[0]);

                        sqlco.ExecuteNonQuery();



                        conn.Close();
                        GridView8.DataBind();


                        // The script re-selects the PullData tab that the postback would otherwise
                        // leave.
                        ClientScript.RegisterStartupScript(this.GetType(), "openCity", "openCity(event, 'PullData');", true);
                        Loagriddata();

                        break;
                    case "downloadFile":
                        String FileURL = "DataSent";

                        String filePath = System.IO.Path.Combine(FileURL, e.CommandArgument.ToString());
                        DownloadFile(filePath);
                        ClientScript.RegisterStartupScript(this.GetType(), "openCity", "openCity(event, 'PullData');", true);
                        break;
                }

                return;
            }
            catch(Exception ww)
            {

            }
        }

        /// <summary>
        /// The two checkboxes choose the filter. Both checked filters by leader across all
        /// campaigns, and only all-campaigns filters by sub-user across all campaigns. Only leader
        /// filters by leader within the campaign, and neither filters by sub-user within the
        /// campaign.
        /// </summary>
        protected void Button_GetSentFile_Click(object sender, EventArgs e)
        {

            try
            {

                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "SELECT [Phones],[Sent Time] FROM [PhonesMs] where [User ID]=@userid and [Campaign ID]=@campaignid and [Exist]=1 and [Sent]=1";




                string filename = Server.MapPath("~/DataSent/DataSent ") + DropDownList_users.SelectedItem?.ToString() + DateTime.Now.AddHours(10).ToString("dd-MM-yyyy HH.mm.ss") + ".txt";

                //Checks
                if (CheckBox_GetAllCampaign.Checked && CheckBox_UserLeader.Checked)
                {
                    CommandString = "SELECT [Phones],[Sent Time] FROM [PhonesMs] where [User ID]=@userid and [Exist]=1 and [Sent]=1";

                    filename = Server.MapPath("~/DataSent/DataSentAll ") + DropDownList_users.SelectedItem?.ToString() + DateTime.Now.AddHours(10).ToString("dd-MM-yyyy HH.mm.ss") + ".txt";
                }
                else
                {
                    if (CheckBox_GetAllCampaign.Checked)
                    {
                        CommandString = "SELECT [Phones],[Sent Time] FROM [PhonesMs] where [User under id]=@userunderid and [Exist]=1 and [Sent]=1";
                        filename = Server.MapPath("~/DataSent/DataSentAll ") + DropDownList_Users_under.SelectedItem?.ToString() + DateTime.Now.AddHours(10).ToString("dd-MM-yyyy HH.mm.ss") + ".txt";


                    }
                    else
                    {
                        if (CheckBox_UserLeader.Checked)
                        {
                            CommandString = "SELECT [Phones],[Sent Time] FROM [PhonesMs] where [User ID]=@userid and [Campaign ID]=@campaignid and [Exist]=1 and [Sent]=1";
                            filename = Server.MapPath("~/DataSent/DataSentCampaign ") + DropDownList_Campaign_ID.SelectedItem?.ToString() + DropDownList_users.SelectedItem?.ToString() + DateTime.Now.AddHours(10).ToString("dd-MM-yyyy HH.mm.ss") + ".txt";

                        }
                        else
                        {
                            CommandString = "SELECT [Phones],[Sent Time] FROM [PhonesMs] where [User under id]=@userunderid and [Campaign ID]=@campaignid and [Exist]=1 and [Sent]=1";
                            filename = Server.MapPath("~/DataSent/DataSentCampaign ") + DropDownList_Campaign_ID.SelectedItem?.ToString() + DropDownList_Users_under.SelectedItem?.ToString() + DateTime.Now.AddHours(10).ToString("dd-MM-yyyy HH.mm.ss") + ".txt";
                        }
                    }
                }



                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                // All three parameters are bound every time, and each query uses only the ones it
                // names.
                sqlco.Parameters.AddWithValue("@userid", DropDownList_users.SelectedValue);
                sqlco.Parameters.AddWithValue("@userunderid", DropDownList_Users_under.SelectedValue);
                sqlco.Parameters.AddWithValue("@campaignid", DropDownList_Campaign_ID.SelectedValue);



                SqlDataReader dr = sqlco.ExecuteReader();
             
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        string phone = dr[0].ToString();
                        string sentdate = dr[1].ToString();
                        DateTime sentdat;
                        sentdat = Convert.ToDateTime(sentdate);
                        string lineappend = phone + "\t" + sentdat.ToString("dd/MM/yyyy HH:mm:ss.fff") + Environment.NewLine;
                        File.AppendAllText(filename, lineappend, Encoding.UTF8);
                        
                    }
                 
                }
                else
                {

                    // With no matching rows, no file is written and no [DataSent] row is added.
                    conn.Close();
                    return;
                }
                conn.Close();

                FileInfo ff = new FileInfo(filename);
                double b = ff.Length;//bytes
                string sizefile = "0 bytes";
                if ((b / 1024.0 / 1024.0) >= 1)//MB
                {
                    sizefile = Math.Round(b / 1024.0 / 1024.0, 2).ToString() + " Mb";
                }
                else
                {

                    if ((b / 1024.0) >= 1)//KB
                    {
                        sizefile = Math.Round(b / 1024.0, 2).ToString() + " Kb";
                    }
                    else  //bytes
                    {

                        sizefile = b.ToString() + " Bytes";
                    }

                }



                try
                {
                    conn = new SqlConnection(connectionstring);
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Open();

                    filename = Path.GetFileName(filename);

                    CommandString = "insert into [DataSent]([FileName],[FileDate],[Size])values(@name,@date,@size)";
                    sqlco = new SqlCommand(CommandString, conn);
                    sqlco.CommandType = CommandType.Text;
                    sqlco.Parameters.AddWithValue("@name", filename);
                    sqlco.Parameters.AddWithValue("@date", DateTime.Now.AddHours(10).ToString("MM/dd/yyyy HH:mm:ss.fff"));
                    sqlco.Parameters.AddWithValue("@size", sizefile);

                    sqlco.ExecuteNonQuery();
                    

                    conn.Close();
                    GridView8.DataBind();
                    
                }
                catch (Exception ex)
                {

                }

            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Label4 is rebuilt and then gets the count appended. COUNT always returns one row. When
        /// all campaigns are included, the campaign parameter is bound but unused.
        /// </summary>
        protected void DropDownList_users_SelectedIndexChanged(object sender, EventArgs e)
        {

            Label4.Text = "Id: " + DropDownList_users.SelectedValue + " - Name: " + DropDownList_users.SelectedItem?.ToString();

            SqlConnection conn = new SqlConnection(connectionstring);
            if (conn.State == ConnectionState.Open) conn.Close();
            conn.Open();
            string CommandString = "SELECT count([Phones]) FROM [PhonesMs] where [User ID]=@userid and [Campaign ID]=@campaignid and [Exist]=1 and [Sent]=1";

            if (CheckBox_GetAllCampaign.Checked)
            {
                CommandString = "SELECT  count([Phones])  FROM [PhonesMs] where [User ID]=@userid and [Exist]=1 and [Sent]=1";
            }


            SqlCommand sqlco = new SqlCommand(CommandString, conn);

            sqlco.CommandType = CommandType.Text;
            sqlco.Parameters.AddWithValue("@userid", DropDownList_users.SelectedValue);
            sqlco.Parameters.AddWithValue("@campaignid", DropDownList_Campaign_ID.SelectedValue);



            SqlDataReader dr = sqlco.ExecuteReader();
            if (dr.HasRows)
            {
                while (dr.Read()){
                    string phones = dr[0].ToString();
                    Label4.Text += " - Count: " + phones;
                }

            }
            else
            {
                dr.Close();
                conn.Close();
              
                return;
            }
            dr.Close();
            conn.Close();
        }
        /// <summary>
        /// Both counts are refreshed. An exception in the first skips the second, and the catch
        /// here swallows it.
        /// </summary>
        protected void DropDownList_Campaign_ID_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Label3.Text = "Id: " + DropDownList_Campaign_ID.SelectedValue + " - Name: " + DropDownList_Campaign_ID.SelectedItem?.ToString();
                DropDownList_users_SelectedIndexChanged(sender, e);
                DropDownList_Users_under_SelectedIndexChanged(sender, e);
            }
            catch (Exception ex)
            {

            }


        }
        /// <summary>
        /// This works like the leader count but filters by [User under id], and it also rebinds
        /// GridView8.
        /// </summary>
        protected void DropDownList_Users_under_SelectedIndexChanged(object sender, EventArgs e)
        {

            Label5.Text = "Id: " + DropDownList_Users_under.SelectedValue + " - Name: " + DropDownList_Users_under.SelectedItem?.ToString();

            SqlConnection conn = new SqlConnection(connectionstring);
            if (conn.State == ConnectionState.Open) conn.Close();
            conn.Open();
            string CommandString = "SELECT count([Phones]) FROM [PhonesMs] where [User under id]=@userunderid and [Campaign ID]=@campaignid and [Exist]=1 and [Sent]=1";

            if (CheckBox_GetAllCampaign.Checked)
            {
                CommandString = "SELECT  count([Phones])  FROM [PhonesMs] where [User under id]=@userunderid and [Exist]=1 and [Sent]=1";
            }


            SqlCommand sqlco = new SqlCommand(CommandString, conn);

            sqlco.CommandType = CommandType.Text;
            sqlco.Parameters.AddWithValue("@userunderid", DropDownList_Users_under.SelectedValue);
            sqlco.Parameters.AddWithValue("@campaignid", DropDownList_Campaign_ID.SelectedValue);



            SqlDataReader dr = sqlco.ExecuteReader();
            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    string phones = dr[0].ToString();
                    Label5.Text += " - Count: " + phones;
                }

            }
            else
            {
                dr.Close();
                conn.Close();
                return;
            }
            dr.Close();
            conn.Close();

            GridView8.DataBind();
        }




        /// <summary>
        /// The count queries depend on this checkbox, so both labels are recomputed.
        /// </summary>
        protected void CheckBox_GetAllCampaign_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                DropDownList_users_SelectedIndexChanged(sender, e);
                DropDownList_Users_under_SelectedIndexChanged(sender, e);
            }
            catch(Exception ss)
            {

            }
        }

        protected void GridView9_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                switch (e.CommandName)
                {
                    case "deleteFile":
                        string[] split;
                        split = e.CommandArgument.ToString().Split(',');
                        UPLOADFOLDER = "DataNotSent";
                        String errorString = DeleteFile(split[1]);
                        ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "clentscript", "alert('" + HttpUtility.JavaScriptStringEncode(errorString) + "');", true);
                        SqlConnection conn = new SqlConnection(connectionstring);
                        if (conn.State == ConnectionState.Open) conn.Close();
                        conn.Open();



                        string CommandString = "Delete FROM [DataNotSent] where [Id]=@id";

                        SqlCommand sqlco = new SqlCommand(CommandString, conn);

                        sqlco.CommandType = CommandType.Text;
                        sqlco.Parameters.AddWithValue("@id", split[0]);

                        sqlco.ExecuteNonQuery();



                        conn.Close();
                        GridView9.DataBind();


                        ClientScript.RegisterStartupScript(this.GetType(), "openCity", "openCity(event, 'PullData');", true);
                        Loagriddata();

                        break;
                    case "downloadFile":
                        String FileURL = "DataNotSent";

                        String filePath = System.IO.Path.Combine(FileURL, e.CommandArgument.ToString());
                        DownloadFile(filePath);
                        ClientScript.RegisterStartupScript(this.GetType(), "openCity", "openCity(event, 'PullData');", true);
                        break;
                }

                return;
            }
            catch (Exception ww)
            {

            }
        }

        /// <summary>
        /// This writes the phones of the campaign that are still unsent, one per line, and
        /// registers the file in [DataNotSent]. No rows means no file and no record.
        /// </summary>
        protected void Button_GetNotSentFile_Click(object sender, EventArgs e)
        {
            try
            {

                SqlConnection conn = new SqlConnection(connectionstring);
                if (conn.State == ConnectionState.Open) conn.Close();
                conn.Open();



                string CommandString = "select [Phones] FROM [PhonesMs] where [Campaign ID]=@campaignid and [Sent]=0";




                // Unlike the other reports, a space separates the campaign name from the
                // timestamp.
                string filename = Server.MapPath("~/DataNotSent/DataNotSent Campaign ") + DropDownList_Campaign_ID.SelectedItem?.ToString()+" "+ DateTime.Now.AddHours(10).ToString("dd-MM-yyyy HH.mm.ss") + ".txt";


                SqlCommand sqlco = new SqlCommand(CommandString, conn);

                sqlco.CommandType = CommandType.Text;
                sqlco.Parameters.AddWithValue("@campaignid", DropDownList_Campaign_ID.SelectedValue);



                SqlDataReader dr = sqlco.ExecuteReader();
                int count = 0;
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        count++;
                        
                        string phone = dr[0].ToString();
                       
                        string lineappend = phone +  Environment.NewLine;
                        File.AppendAllText(filename, lineappend, Encoding.UTF8);

                    }
                    Label6.Text = "Count: "+count.ToString();

                }
                else
                {

                    conn.Close();
                    return;
                }
                conn.Close();

                FileInfo ff = new FileInfo(filename);
                double b = ff.Length;//bytes
                string sizefile = "0 bytes";
                if ((b / 1024.0 / 1024.0) >= 1)//MB
                {
                    sizefile = Math.Round(b / 1024.0 / 1024.0, 2).ToString() + " Mb";
                }
                else
                {

                    if ((b / 1024.0) >= 1)//KB
                    {
                        sizefile = Math.Round(b / 1024.0, 2).ToString() + " Kb";
                    }
                    else  //bytes
                    {

                        sizefile = b.ToString() + " Bytes";
                    }

                }



                try
                {
                    conn = new SqlConnection(connectionstring);
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Open();

                    filename = Path.GetFileName(filename);

                    CommandString = "insert into [DataNotSent]([FileName],[FileDate],[Size])values(@name,@date,@size)";
                    sqlco = new SqlCommand(CommandString, conn);
                    sqlco.CommandType = CommandType.Text;
                    sqlco.Parameters.AddWithValue("@name", filename);
                    sqlco.Parameters.AddWithValue("@date", DateTime.Now.AddHours(10).ToString("MM/dd/yyyy HH:mm:ss.fff"));
                    sqlco.Parameters.AddWithValue("@size", sizefile);

                    sqlco.ExecuteNonQuery();


                    conn.Close();
                    GridView9.DataBind();

                }
                catch (Exception ex)
                {

                }

            }
            catch (Exception ex)
            {

            }

        }

        protected void Button2_Click(object sender, EventArgs e)
        {
            DropDownList_Campaign_ID.DataBind();
        }

        protected void Button5_Click(object sender, EventArgs e)
        {
            DropDownList_users.DataBind();


        }

        protected void Button6_Click(object sender, EventArgs e)
        {
            DropDownList_Users_under.DataBind();
        }
    }
}
