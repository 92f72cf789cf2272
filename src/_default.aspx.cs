/*
 * Handles login from query-string credentials, then steps a signed-in user through their unsent
 * PhonesMs rows one at a time. On first load it checks user, password and an optional pid against
 * Users_under or Users. It then fills Session and redirects to Send or control pages, or to
 * Error.aspx. Timer1_Tick loads the next row with Sent=0 into the label, text box and
 * HiddenField1. Button1_Click or LinkButton1_Click marks that row sent, so the next tick moves on.
 * Session id, phone and message carry state between these postbacks.
 */
namespace whatslink
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Services;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public partial class _default : System.Web.UI.Page
    {
        /// <summary>
        /// This is read once per page instance, so each request reads it. A missing
        /// dbomabdoConnectionString entry throws while the page is being constructed, before
        /// Page_Load runs.
        /// </summary>
        private string connectionstring = ConfigurationManager.ConnectionStrings["dbomabdoConnectionString"].ToString();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Login runs only on the first GET. Timer ticks and button clicks are postbacks and
            // skip it.
            if (!IsPostBack)
            {
                // Clearing first means id, user, password and pid in Session come only from this
                // request's login, and a failed login leaves Session empty.
                this.Session.Clear();

                try
                {
                    string user = Request.QueryString["user"];
                    string pass = Request.QueryString["password"];

                    try
                    {
                        // This counts every query key, not pid alone. User, password and pid make
                        // three and select the Users_under lookup, while fewer keys use the Users
                        // table. If three other keys arrive without pid, pid is null, goes in as
                        // DBNull, matches no row and ends at the not-found redirect.
                        if (Request.QueryString.Count >= 3)
                        {
                            string pid = Request.QueryString["pid"];
                            string id = "";

                            using SqlConnection connection = new SqlConnection(connectionstring);
                            if (connection.State == ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Open();
                            var strsql = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Pid] FROM  [Users_under] where [User Name] = @user and [Pass Word]=@pass and [Pid]=@pid;";
                            SqlCommand selectcmd = new SqlCommand(strsql, connection);
                            selectcmd.CommandType = CommandType.Text;
                            // A missing key becomes DBNull, and a comparison with NULL is never
                            // true, so an absent user or password yields no row rather than an
                            // exception.
                            selectcmd.Parameters.AddWithValue("@user", (object)user ?? DBNull.Value);
                            selectcmd.Parameters.AddWithValue("@pass", (object)pass ?? DBNull.Value);
                            selectcmd.Parameters.AddWithValue("@pid", (object)pid ?? DBNull.Value);

                            SqlDataReader result = selectcmd.ExecuteReader();
                            if (result.HasRows)
                            {
                                result.Read();
                                // Ordinals follow the SELECT column order: 0 is ID, 1 is User Name
                                // and 2 is Pass Word. The stored values replace the ones taken
                                // from the query string.
                                id = result[0].ToString();
                                user = result[1].ToString();
                                pass = result[2].ToString();

                                Session.Add("id", id);
                                Session.Add("user", user);
                                Session.Add("password", pass);
                                Session.Add("pid", pid);

                                connection.Close();
                                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest(); // Causes ASP.NET to bypass all events and filtering in the HTTP pipeline chain of execution and directly execute the EndRequest event.
                                // Passing false keeps the response from being ended here, so
                                // execution goes on to the Close after this if instead of jumping
                                // to the catch.
                                Response.Redirect("Send.aspx/?pid=" + Uri.EscapeDataString(pid) + "&user=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(pass), false);
                            }
                            else
                            {
                                connection.Close();
                                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                                // Error.aspx shows the error key of this query, HTML-encoded.
                                Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                                return;
                            }
                            connection.Close();
                        }
                        else
                        {
                            string id = "";

                            using SqlConnection connection = new SqlConnection(connectionstring);
                            if (connection.State == ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Open();
                            string strsql = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Login Date],[Permissions] FROM [Users] where [User Name]=@user and [Pass Word]=@pass ;";
                            SqlCommand selectcmd = new SqlCommand(strsql, connection);
                            selectcmd.CommandType = CommandType.Text;
                            selectcmd.Parameters.AddWithValue("@user", (object)user ?? DBNull.Value);
                            selectcmd.Parameters.AddWithValue("@pass", (object)pass ?? DBNull.Value);

                            SqlDataReader result = selectcmd.ExecuteReader();
                            if (result.HasRows)
                            {
                                result.Read();
                                id = result[0].ToString();
                                user = result[1].ToString();
                                pass = result[2].ToString();
                                // Index 4 is Permissions, the fifth selected column.
                                var p = result[4].ToString();

                                Session.Add("id", id);
                                Session.Add("user", user);
                                Session.Add("password", pass);

                                connection.Close();
                                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest(); // Causes ASP.NET to bypass all events and filtering in the HTTP pipeline chain of execution and directly execute the EndRequest event.

                                // A Permissions value of 1 (ToString gives "1") sends the user to
                                // control.aspx. Any other value goes to Send.aspx, including NULL,
                                // which ToString turns into an empty string.
                                if (p == "1")
                                {
                                    Response.Redirect("control.aspx/?user=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(pass), false);
                                }
                                else
                                {
                                    Response.Redirect("Send.aspx/?user=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(pass), false);
                                }



                            }
                            else
                            {
                                connection.Close();
                                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                                Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                                return;
                            }
                            connection.Close();
                        }
                    }


                    catch (Exception ex)
                    {
                        System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest(); // Causes ASP.NET to bypass all events and filtering in the HTTP pipeline chain of execution and directly execute the EndRequest event.
                        // The exception text goes to Error.aspx as the error key, where it is
                        // HTML-encoded before display.
                        Response.Redirect("Error.aspx?error=" + ex.Message, false);
                    }
                }
                catch (Exception ex)
                {
                    System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest(); // Causes ASP.NET to bypass all events and filtering in the HTTP pipeline chain of execution and directly execute the EndRequest event.
                    Response.Redirect("Error.aspx?error=" + ex.Message, false);
                }
            }



        }

        /// <summary>
        /// Marks the row held in HiddenField1 as sent and builds the send link from what the label
        /// and text box show now. It then loads the next unsent row for Session id into
        /// HiddenField1 and Session before redirecting to that link.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                using SqlConnection connection = new SqlConnection(connectionstring);
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();

                string sql = "update [PhonesMs] set [Sent]=1 where [int]=@id ;";
                SqlCommand selectcmd = new SqlCommand(sql, connection);
                selectcmd.CommandType = CommandType.Text;
                // HiddenField1 holds the [int] key of the row last loaded by Timer1_Tick or by
                // this method, and the update changes that row only.
                selectcmd.Parameters.AddWithValue("@id", (object)HiddenField1.Value ?? DBNull.Value);

                selectcmd.ExecuteNonQuery();
                connection.Close();
                // The link is built before the next row is fetched, so it carries the phone and
                // message just marked sent, not the next ones. The phone is inserted as is; only
                // the message is escaped.
                string url = "https://api.whatsapp.com/send/?phone=" + Label_phon.Text + "&text=" + Uri.EscapeDataString(TextBox_message.Text);
                Uri u = new Uri(url);
                string id = "", phone = "", message = "";
                // The connection was closed after the update, so it is opened again for the
                // select.
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();

                // Only rows with Sent=0 for this user are candidates, so the row just updated is
                // excluded. TOP (1) without ORDER BY gives no set order among the remaining rows.
                sql = "select top (1) [int],[Phones],[Message]  FROM [PhonesMs] where [User ID]=@userid and [Sent]=0 ;";
                selectcmd = new SqlCommand(sql, connection);
                selectcmd.CommandType = CommandType.Text;
                selectcmd.Parameters.AddWithValue("@userid", Session["id"] ?? DBNull.Value);


                SqlDataReader result = selectcmd.ExecuteReader();
                if (result.HasRows)
                {
                    result.Read();
                    id = result[0].ToString();
                    phone = result[1].ToString();
                    message = result[2].ToString();
                    HiddenField1.Value = id;
                    // Removing the plus turns a stored +12345 into 12345 for the phone parameter.
                    phone = phone.Replace("+", "");
                    this.Session["phone"] = phone;
                    this.Session["message"] = message;

                }
                else
                {
                    // With no unsent rows left the method returns without redirecting, and a later
                    // Timer1_Tick copies this text into the label.
                    Session["phone"] = "All number done";
                    connection.Close();
                    return;
                }

                connection.Close();

                Response.Redirect(u.AbsoluteUri);



            }

            catch (Exception ex)
            {
                // Errors are shown in the phone label instead of causing a redirect.
                Label_phon.Text = ex.Message;
            }
        }

        /// <summary>
        /// Refreshes the shown row on each tick. It first restores the label and text box from
        /// Session, then loads the next unsent row for Session id. If one exists, it shows that row
        /// and points LinkButton1 at its send link.
        /// </summary>
        protected void Timer1_Tick(object sender, EventArgs e)
        {


            try

            {
                // These values are overwritten below when a row is found. They stay visible only
                // when none is found, such as the All number done text that an earlier call
                // stored.
                Label_phon.Text = Session["phone"]?.ToString();
                TextBox_message.Text = Session["message"]?.ToString();


                string id = "", phone = "", message = "";


                using SqlConnection connection = new SqlConnection(connectionstring);
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                string sql = "select top (1) [int],[Phones],[Message]  FROM [PhonesMs] where [User ID]=@userid and [Sent]=0 ;";
                SqlCommand selectcmd = new SqlCommand(sql, connection);
                selectcmd.CommandType = CommandType.Text;
                selectcmd.Parameters.AddWithValue("@userid", Session["id"] ?? DBNull.Value);




                SqlDataReader result = selectcmd.ExecuteReader();

                if (result.HasRows)
                {
                    result.Read();
                    id = result[0].ToString();
                    phone = result[1].ToString();
                    message = result[2].ToString();

                    // HiddenField1 keeps the row key through the postback, where LinkButton1_Click
                    // or Button1_Click uses it to mark the row sent.
                    this.HiddenField1.Value = id;
                    phone = phone.Replace("+", "");
                    this.Session["phone"] = phone;
                    this.Session["message"] = message;

                    Label_phon.Text = phone;
                    TextBox_message.Text = message;

                    string url = "https://api.whatsapp.com/send/?phone=" + Label_phon.Text + "&text=" + Uri.EscapeDataString(TextBox_message.Text);
                    Uri u = new Uri(url);

                    // OnClientClick runs in the browser before the postback, so the link opens in
                    // a new window first and LinkButton1_Click then marks the row.
                    // JavaScriptStringEncode keeps quotes in the URL from ending the script
                    // string.
                    LinkButton1.OnClientClick = "window.open('" + HttpUtility.JavaScriptStringEncode(u.AbsoluteUri) + "');";

                }

                else
                {
                    // The label still shows the Session value read at the top of this tick, so the
                    // new text appears on the next tick.
                    Session["phone"] = "All number done";
                    connection.Close();
                    return;
                }

                connection.Close();

            }

            catch (Exception ex)
            {
                Label_phon.Text = ex.Message;
            }
        }

        /// <summary>
        /// Marks the row in HiddenField1 as sent without building a link or loading the next row.
        /// The next Timer1_Tick fetches that row, since the Sent=0 filter now excludes this one.
        /// </summary>
        protected void LinkButton1_Click(object sender, EventArgs e)
        {

            using SqlConnection connection = new SqlConnection(connectionstring);
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }
            connection.Open();

            string sql = "update [PhonesMs] set [Sent]=1 where [int]=@id ;";
            SqlCommand selectcmd = new SqlCommand(sql, connection);
            selectcmd.CommandType = CommandType.Text;
            selectcmd.Parameters.AddWithValue("@id", (object)this.HiddenField1.Value ?? DBNull.Value);

            selectcmd.ExecuteNonQuery();
            connection.Close();

        }
        [WebMethod]
        public static string[] Getnextnumber()
        {


            string[] final = new string[3];
            final[0] = "1"; final[1] = "2"; final[2] = "3";

            return final;

        }
    }
} 
