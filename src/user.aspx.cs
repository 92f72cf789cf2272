/*
 * Serves the account page: on first load it signs a visitor in from credentials in the query
 * string, and its handlers then manage clients, linked users and send links. Page_Load clears the
 * session. When the query string has three or more keys, it checks a sub-account in Users_under
 * and redirects to Send.aspx. Otherwise it checks Users, stores id, user and password in Session,
 * and re-reads that account to put its id into HiddenField_userid. The handlers read Session["id"]
 * and Session["user"], and use HiddenField_userid as the pid in generated send links, so they
 * depend on that first load having succeeded.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace whatslink
{
    public partial class user : System.Web.UI.Page
    {

        /// <summary>
        /// Every handler opens and disposes its own connection from this string.
        /// </summary>
        string connectionstring = ConfigurationManager.ConnectionStrings["dbomabdoConnectionString"].ToString();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Sign-in only runs on the first GET; postbacks from the controls below keep whatever
            // Session the first load established.
            if (!IsPostBack)
            {
                // Clearing first means a failed sign-in leaves no earlier account in Session for
                // this page or the upload page to find.
                Session.Clear();


                try
                {

                  


                    string user = Request.QueryString["user"];
                    string password = Request.QueryString["password"];


                    try
                    {
                        // Any three query keys select the sub-account path, not specifically pid:
                        // ?user=a&password=b&pid=7 goes here, while ?user=a&password=b goes to the
                        // Users lookup below.
                        if (Request.QueryString.Count >= 3)
                        {


                            string pid = Request.QueryString["pid"];


                            string id = "";
                            using SqlConnection conn = new SqlConnection(connectionstring);
                            if (conn.State == System.Data.ConnectionState.Open)
                            {
                                conn.Close();
                            }
                            conn.Open();

                            // A sub-account must match on name, password and parent id together;
                            // TOP (1) reads at most one row.
                            string sql = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Pid] FROM [Users_under] where [User Name] = @user and [Pass Word]=@password and [Pid]=@pid;";
                            SqlCommand command = new SqlCommand(sql, conn);
                            command.CommandType = System.Data.CommandType.Text;
                            command.Parameters.AddWithValue("@user", user ?? "");
                            command.Parameters.AddWithValue("@password", password ?? "");
                            command.Parameters.AddWithValue("@pid", pid);
                            SqlDataReader reader = command.ExecuteReader();

                            if (reader.HasRows)
                            {
                                reader.Read();
                                id = reader[0].ToString();
                                // user and password are overwritten with the stored row values, so
                                // Session and the redirect carry the database's values rather than
                                // the URL's.
                                user = reader[1].ToString();
                                password = reader[2].ToString();

                                Session.Add("id", id);
                                Session.Add("user", user);
                                Session.Add("password", password);
                                Session.Add("pid", pid);

                                conn.Close();
                                HttpContext.Current.ApplicationInstance.CompleteRequest();
                                // Each value passes through Uri.EscapeDataString so characters
                                // such as & or spaces cannot split the query string; the return
                                // leaves Page_Load, skipping the Users lookup and verification.
                                Response.Redirect("Send.aspx/?pid=" + Uri.EscapeDataString(pid) + "&user=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(password), false);
                                return;
                                  


                            }


                            conn.Close();
                            HttpContext.Current.ApplicationInstance.CompleteRequest();
                            // Reached when no Users_under row matched; the return leaves Page_Load
                            // before the Users lookup.
                            Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                            return;




                        }


                        // With fewer than three query keys, the visitor is checked as a main
                        // account in Users.
                        string id2 = "";
                        using SqlConnection conn2 = new SqlConnection(connectionstring);
                        if (conn2.State == System.Data.ConnectionState.Open)
                        {
                            conn2.Close();
                        }
                        conn2.Open();

                        string sql2 = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Login Date],[Permissions] FROM [Users] where [User Name]=@user and [Pass Word]=@password ;";
                        SqlCommand command2 = new SqlCommand(sql2, conn2);
                        command2.CommandType = System.Data.CommandType.Text;
                        // A missing query value becomes an empty string, so the parameter always
                        // has a value.
                        command2.Parameters.AddWithValue("@user", user ?? "");
                        command2.Parameters.AddWithValue("@password", password ?? "");

                        SqlDataReader reader2 = command2.ExecuteReader();

                        if (reader2.HasRows)
                        {
                            reader2.Read();
                            id2 = reader2[0].ToString();
                            user = reader2[1].ToString();
                            password = reader2[2].ToString();
                            string permissions = reader2[4].ToString();


                          

                            // Unlike the sub-account path, pid is not stored and no redirect
                            // happens; control falls through to the verification block after both
                            // try blocks.
                            Session.Add("id", id2);
                            Session.Add("user", user);
                            Session.Add("password", password);
                          



                            conn2.Close();

                        }
                        else
                        {
                            conn2.Close();
                            HttpContext.Current.ApplicationInstance.CompleteRequest();
                            Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                            return;
                        }

                        conn2.Close();







                    }
                    catch (Exception ex)
                    {
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                        Response.Redirect("Error.aspx?error=" + ex.Message, false);
                    }
                }
                catch (Exception ex)
                {
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                    Response.Redirect("Error.aspx?error=" + ex.Message, false);
                }





                // Re-reads the account with the values just placed in Session; since those came
                // from the stored row, the comparison below matches for an account found above.
                try
                {
                    string id = "";
                    using SqlConnection conn = new SqlConnection(connectionstring);
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Open();

                    string sql = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Login Date],[Permissions] FROM [Users] where [User Name]=@user and [Pass Word]=@password ;";
                    SqlCommand command = new SqlCommand(sql, conn);
                    command.CommandType = System.Data.CommandType.Text;
                    command.Parameters.AddWithValue("@user", Convert.ToString(Session["user"]));
                    command.Parameters.AddWithValue("@password", Convert.ToString(Session["password"]));

                    SqlDataReader reader = command.ExecuteReader();

                    if (reader.HasRows)
                    {
                        reader.Read();
                        id = reader[0].ToString();
                        string u_name = reader[1].ToString();
                        string p_word = reader[2].ToString();


                        if (u_name != Session["user"].ToString() || p_word != Session["password"].ToString())
                        {


                            conn.Close();
                            HttpContext.Current.ApplicationInstance.CompleteRequest();
                            Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                        }

                        // Session["id"] is the Users ID stored at sign-in; the hidden field later
                        // becomes the pid in links built by GridView4_SelectedIndexChanged.
                        HiddenField_userid.Value = Session["id"].ToString();


                    }
                    else
                    {
                        conn.Close();
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                        Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                        return;
                    }

                    conn.Close();







                }
                catch (Exception ex)
                {
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                    Response.Redirect("Error.aspx?error=" + ex.Message, false);
                }
            }

        }

        protected void FormView1_PageIndexChanging(object sender, FormViewPageEventArgs e)
        {

        }

        /// <summary>
        /// Runs after FormView1 binds: in Insert and Edit modes it locks the Pid, User_Parent and
        /// Messages_sent boxes and fills them from Session, tying the row to the signed-in account;
        /// then, in any mode, it tries to recompute the price label.
        /// </summary>
        protected void FormView1_DataBound(object sender, EventArgs e)
        {
            if (FormView1.CurrentMode == FormViewMode.Insert)
            {
                TextBox tbPid = (TextBox)FormView1.FindControl("PidTextBox");
                TextBox tbUser = (TextBox)FormView1.FindControl("User_ParentTextBox");
                TextBox tbdate = (TextBox)FormView1.FindControl("Login_DateTextBox");
                TextBox tbmess = (TextBox)FormView1.FindControl("Messages_sentTextBox");


                tbPid.ReadOnly = true;
                tbUser.ReadOnly = true;
                tbmess.ReadOnly = true;

                tbPid.Text = Session["id"].ToString();
                tbUser.Text = Session["user"].ToString();
                // A new row starts with zero messages sent; in Edit mode the bound count is left
                // as it is.
                tbmess.Text = "0";

            }

            else if (FormView1.CurrentMode == FormViewMode.Edit)
            {
                TextBox tbPid = (TextBox)FormView1.FindControl("PidTextBox");
                TextBox tbUser = (TextBox)FormView1.FindControl("User_ParentTextBox");
                TextBox tbmess = (TextBox)FormView1.FindControl("Messages_sentTextBox");


                tbPid.ReadOnly = true;
                tbUser.ReadOnly = true;
                tbmess.ReadOnly = true;

                tbPid.Text = Session["id"].ToString();
                tbUser.Text = Session["user"].ToString();

           
            
            }
            try
            {

          

                Label Messages_sentLabel = (Label)FormView1.FindControl("Messages_sentLabel");
                // When the current template has no Messages_sentLabel, the price label keeps its
                // previous text.
                if (Messages_sentLabel == null)
                    return;
                // int.Parse throws on non-numeric text such as an empty label; the empty catch
                // swallows that and leaves the price unchanged.
                int Messages_sent = int.Parse(Messages_sentLabel.Text);


                // Price is messages sent times 0.0285, for example 200 messages gives 5.7.
                LabelPrice.Text = "Price: " + (Messages_sent * 0.0285).ToString();
            }
            catch (Exception)
            {

                
            }

        }

        /// <summary>
        /// Rebinds the client list from its data source, then reruns the selection handler so the
        /// labels describe whatever item is selected after the reload.
        /// </summary>
        protected void btn_refreshclient_Click(object sender, EventArgs e)
        {

            DropDownList2.DataBind();
            DropDownList2_SelectedIndexChanged(sender, e);

        }

        protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e)
        {

            // SelectedItem is a ListItem; concatenation uses its ToString, which returns the
            // item's text.
            Label_clientvalue.Text = "Id: " + DropDownList2.SelectedValue + " - Name: " + DropDownList2.SelectedItem;

            try
            {
                string result = "";
                using SqlConnection conn = new SqlConnection(connectionstring);

                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }

                conn.Open();
                  
                // COUNT([int]) counts non-null values of that column over this account's rows for
                // the chosen client whose Sent flag is 0.
                string sql = "select COUNT([int])FROM [PhonesMs]where [User ID]=@userId and [Client ID]=@clientId and [Sent]=0;";

                SqlCommand command = new SqlCommand(sql, conn);
                command.CommandType = System.Data.CommandType.Text;
                // The account comes from Session["id"], set at sign-in, so the count is scoped to
                // the signed-in account.
                command.Parameters.AddWithValue("@userId", Session["id"]);
                command.Parameters.AddWithValue("@clientId", DropDownList2.SelectedValue);

                SqlDataReader reader = command.ExecuteReader();

                if (reader.HasRows)
                {
                    reader.Read();
                    result = reader[0].ToString();


                    Label_clientfromto.Text = "Your all count for this client is " + result;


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
                // Failures show their message in the label that otherwise holds the count.
                Label_clientfromto.Text = ex.Message;

            }
        }

        protected void btn_refreshusers_Click(object sender, EventArgs e)
        {
            DropDownList3.DataBind();
            DropDownList3_SelectedIndexChanged(sender, e);

        }

        protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Only refreshes the label; no database work happens on a user selection.
            Label_uservalue.Text = "Id: " + DropDownList3.SelectedValue + " - Name: " + DropDownList3.SelectedItem;
        }

        /// <summary>
        /// Adds the selected user to tb_tembu with the typed From value and a To of 0, then rebinds
        /// GridView2 so the new row appears.
        /// </summary>
        protected void btn_AddUser_Click(object sender, EventArgs e)
        {

            try
            {

              


                using SqlConnection conn = new SqlConnection(connectionstring);

                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }

                conn.Open();

                string sqlUsender = "insert into [tb_tembu]([User id],[User name],[From],[To])" +
               "values(@userId,@userName,@from,0)";

                SqlCommand commandUsender = new SqlCommand(sqlUsender, conn);
                commandUsender.CommandType = System.Data.CommandType.Text;
                commandUsender.Parameters.AddWithValue("@userId", DropDownList3.SelectedValue);
                commandUsender.Parameters.AddWithValue("@userName", Convert.ToString(DropDownList3.SelectedItem));
                commandUsender.Parameters.AddWithValue("@from", TextBox_from.Text);
                commandUsender.ExecuteNonQuery();


               
                conn.Close();


                GridView2.DataBind();


            }
            catch (Exception ex)
            {
                // Errors replace the selected-user label text until the next selection change
                // rewrites it.
                Label_uservalue.Text = ex.Message;

            }


        }

        protected void btn_Addcomp_Click(object sender, EventArgs e)
        {

        }

        protected void TextBox_search_user_TextChanged(object sender, EventArgs e)
        {
            // Rebinding reruns GridView4's data source query on each change of the search box.
            GridView4.DataBind();
        }

        protected void GridView4_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Joins the trimmed text of cells 3, 4 and 6 of the selected row with commas; the
            // indexes follow the grid's column order, so reordering columns changes what is
            // stored.
            HiddenField_link.Value = GridView4.Rows[GridView4.SelectedIndex].Cells[3].Text.Trim() + "," + GridView4.Rows[GridView4.SelectedIndex].Cells[4].Text.Trim() + "," + GridView4.Rows[GridView4.SelectedIndex].Cells[6].Text.Trim();

            // Cells hold HTML-encoded text, so each value is decoded before URL-escaping: a name
            // shown as "a&amp;b" becomes "a&b" and then "a%26b". The pid is the account id from
            // HiddenField_userid; user and password come from cells 2 and 3.
            TextBox_link.Text = "https://app-site.example/send.aspx?pid=" + HiddenField_userid.Value + "&user=" + Uri.EscapeDataString(HttpUtility.HtmlDecode(GridView4.Rows[GridView4.SelectedIndex].Cells[2].Text.Trim())) + "&password=" + Uri.EscapeDataString(HttpUtility.HtmlDecode(GridView4.Rows[GridView4.SelectedIndex].Cells[3].Text.Trim()));

        }

        protected void LinkButton2_Click(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Redirects to Send.aspx with the user and password from this request's query string,
        /// using empty strings for missing values; the pid is not passed along.
        /// </summary>
        protected void btn_send_Click(object sender, EventArgs e)
        {

            try
            {

                string user = Request.QueryString["user"];
                string password = Request.QueryString["password"];

                Response.Redirect("Send.aspx/?user=" + Uri.EscapeDataString(user ?? "") + "&password=" + Uri.EscapeDataString(password ?? ""), false);
                HttpContext.Current.ApplicationInstance.CompleteRequest();

            }
            catch (Exception ex)
            {
                HttpContext.Current.ApplicationInstance.CompleteRequest();
                Response.Redirect("Error.aspx?error=" + ex.Message, false);
            }
        }
    }
}
