/*
 * Runs a one-number-at-a-time sending screen for an account named "admin", either a direct account
 * from [Users] or a sub-user from [Users_under] whose parent id is held in HiddenField_pid ("0"
 * means a direct account). Timer1_Tick gathers the account's campaign ids, picks a random unsent
 * and unbound row from [PhonesMs] and claims it through Bind, so that concurrent senders skip it.
 * Button1_Click keeps the row id in Session and redirects the browser to the WhatsApp send URL.
 * When the browser comes back, Page_Load shows the "issent" panel, and Button_yes_Click or
 * Button_no_Click records the outcome through Getnextnumber before ticking again for the next
 * number. Getnextnumber recomputes the message totals of the client, the user and the sub-user
 * from [PhonesMs], and getpriceinfo turns the stored total into a price once no numbers are left.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;

namespace whatslink
{
    public partial class Send : System.Web.UI.Page
    {
        /// <summary>
        /// Read once per page instance; every method below opens its own connection from this
        /// string rather than sharing one.
        /// </summary>
        string connectionstring = ConfigurationManager.ConnectionStrings["dbomabdoConnectionString"].ToString();
        /// <summary>
        /// The first request signs in from the query string and fills the hidden fields; postbacks
        /// restore the ids from ViewState; both paths then load or keep the current phone number.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Sign-in runs only on the first GET, so postbacks depend on the ViewState values
            // written at the end of each sign-in branch.
            if (!this.IsPostBack)
            {

                try
                {
                    // If "user" is missing, the ToLower call below throws, and the catch at the
                    // end of this try redirects to Error.aspx with the exception message.
                    string user = Request.QueryString["user"];
                    string password = Request.QueryString["password"];
                    string pid = "";
                    // Count counts query keys, so any third key, not only "pid", selects the
                    // sub-user sign-in against [Users_under]; if "pid" itself is absent, it is
                    // passed to SQL as "".
                    if (Request.QueryString.Count>=3)
                    {
                        
                        pid = Request.QueryString["pid"];
                        // Only a name equal to "admin" after trimming and lowercasing may
                        // continue; " Admin " passes.
                        if ( user.ToLower().Trim() != "admin")
                        {
                            // Redirect with false does not abort the thread, so the explicit
                            // return is what stops the rest of Page_Load from running.
                            System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                            Response.Redirect("Error.aspx?error=You don't have a permission to get in this page 😭😭😭😭😭", false);
                            return;
                        }
                        string Users_underid="";
                        SqlConnection connection = new SqlConnection(connectionstring);
                        if (connection.State == System.Data.ConnectionState.Open)
                        {
                            connection.Close();
                        }
                        connection.Open();
                        // A row must match name, password and pid together; TOP (1) takes the
                        // first match if there are several.
                        string querystring = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Pid],[User Parent],[Full Name] FROM [Users_under] where [User Name] = @user and [Pass Word]=@password and [Pid]=@pid;";
                        SqlCommand command = new SqlCommand(querystring, connection);
                        command.CommandType = System.Data.CommandType.Text;
                        command.Parameters.AddWithValue("@user", user);
                        command.Parameters.AddWithValue("@password", password ?? "");
                        command.Parameters.AddWithValue("@pid", pid ?? "");
                        SqlDataReader dr = command.ExecuteReader();
                        if (dr.HasRows)
                        {
                            dr.Read();
                            Users_underid = dr[0].ToString();
                            string user1 = dr[1].ToString();
                            string password1 = dr[2].ToString();
                            pid = dr[3].ToString();
                            // These hidden fields carry the sub-user's parent id, its own id,
                            // parent name and full name into Timer1_Tick, getpriceinfo and
                            // Getnextnumber.
                            HiddenField_pid.Value = pid;
                            HiddenField_userid.Value = Users_underid;
                            HiddenField_parent.Value = dr[4].ToString();
                            HiddenField_ufullname.Value = dr[5].ToString();
                            // The C# comparison is ordinal and case-sensitive, so it also rejects
                            // a row that SQL matched only because the column collation ignores
                            // case.
                            if (user != user1 || password != password1)
                            {
                                connection.Close();
                                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                                Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                                return;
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
                        // Saved so that the postback branch can restore the ids from ViewState
                        // rather than from the posted hidden fields.
                        ViewState["userid"] = HiddenField_userid.Value;
                        ViewState["pid"] = HiddenField_pid.Value;
                    }
                    else
                    {
                        // Fewer than three query keys: sign-in as a direct account in [Users],
                        // with the same "admin" name rule.
                        string userid = "";
                        user = Request.QueryString["user"];
                        password = Request.QueryString["password"];
                        if (user.ToLower().Trim() != "admin")
                        {
                            System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                            Response.Redirect("Error.aspx?error=You don't have a permission to get in this page 😭😭😭😭😭",false);
                            return;
                        }
                        SqlConnection connection = new SqlConnection(connectionstring);
                        if (connection.State == System.Data.ConnectionState.Open)
                        {
                            connection.Close();
                        }
                        connection.Open();
                        string querystring = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Login Date],[Permissions],[Full Name] FROM [Users] where [User Name]=@user and [Pass Word]=@password ;";
                        SqlCommand command = new SqlCommand(querystring, connection);
                        command.CommandType = System.Data.CommandType.Text;
                        command.Parameters.AddWithValue("@user", user);
                        command.Parameters.AddWithValue("@password", password ?? "");
                        SqlDataReader dr = command.ExecuteReader();
                        if (dr.HasRows)
                        {
                            dr.Read();
                            userid = dr[0].ToString();
                            string user1 = dr[1].ToString();
                            string password1 = dr[2].ToString();
                            HiddenField_userid.Value = userid;
                            HiddenField_parent.Value= "0";
                            HiddenField_ufullname.Value = dr[5].ToString();
                            if (user != user1 || password != password1)
                            {
                                connection.Close();
                                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                                Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭",false);
                                return;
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
                        // Only the user id is stored in ViewState here; the missing "pid" entry is
                        // what marks a direct account on postbacks.
                        ViewState["userid"] = HiddenField_userid.Value;
                    }
                }
                catch (Exception ex)
                {
                    System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                    // Any exception in either sign-in branch ends on the error page with the
                    // exception text as the error parameter.
                    Response.Redirect("Error.aspx?error="+ex.Message, false);
                }
            }
            if (IsPostBack)
            {
                // the signed-in ids, as the sign-in set them, not as the posted hidden fields say
                HiddenField_userid.Value = (string)ViewState["userid"];
                // "0" marks a direct account; any other value is the parent id of a signed-in
                // sub-user, and it drives the id swaps in Button1_Click and Getnextnumber.
                HiddenField_pid.Value = (string)ViewState["pid"] ?? "0";
                // get the hidden number value
                try
                {
                    
                    
                    // Reads "number" only when the session holds more than three entries; if the
                    // key is still missing, the exception is swallowed and the label keeps its
                    // current text.
                    if (Session.Count > 3)
                    {

                        string numberid = Session["number"].ToString();
                        Label_number.Text = numberid;
                      


                    }

                }
                catch (Exception)
                {
                }
            }
            else
            {
                // The first load fetches and claims a phone number at once, without waiting for
                // the timer.
                Timer1_Tick(sender, e);
               
                try
                {
                    // Button1_Click sets Gourl to "true" before leaving for WhatsApp, so the fresh
                    // GET on return shows the confirm panel once; Session.Add replaces the value
                    // with "false", so a later reload does not show it again.
                    if (Session.Count > 3 && Session["Gourl"].ToString() == "true")
                    {
                        Session.Add("Gourl", "false");
                        string numberid = Session["number"].ToString();
                        Label_number.Text = numberid;
                        number.Style["display"] = "none";
                        issent.Style["display"] = "block";
                    }
                    
                }
                catch (Exception)
                {
                }
               
            }

          


        }

        /// <summary>
        /// Stores the claimed [PhonesMs] row id and its client id in Session because the browser
        /// leaves the page; Button_yes_Click and Button_no_Click read them back after it returns.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            // add to session its number
            Session.Add("number", HiddenField1.Value);
            Session.Add("clientid", HiddenField_clientid.Value);
          
            // Label_number shows the phone the user is about to message, for the later yes or no
            // confirmation.
            Label_number.Text = Label_phon.Text;

            string numberid = Session["number"].ToString();
            number.Style["display"] = "none";
            Session.Add("Gourl", "true");
            string _userid = HiddenField_userid.Value;
            string _pid = HiddenField_pid.Value;
            // For a sub-user the parent id is what goes into the message text; with user id "12"
            // and pid "5", the text starts "5 ".
            if ( !HiddenField_pid.Value.Equals("0"))
            {
                _userid = HiddenField_pid.Value;
                _pid= HiddenField_userid.Value;
            }
            
            // The phone comes from Label_phon, already stripped of "+" and spaces in Timer1_Tick;
            // only the message is percent-escaped, and the id is separated from it by a space.
            string uri = "https://api.whatsapp.com/send/?phone=" + Label_phon.Text + "&text=" + _userid + " " + Uri.EscapeDataString(HiddenField_message.Value);
            Response.Redirect(uri);

        }

        /// <summary>
        /// Records the number as existing (exist 1), which also makes Getnextnumber recompute the
        /// client, user and sub-user totals.
        /// </summary>
        protected void Button_yes_Click(object sender, EventArgs e)
        {
            // make phone is exist
            string numberid = Session["number"].ToString();

            string clientid = Session["clientid"].ToString();
            number.Style["display"] = "block";
            issent.Style["display"] = "none";
            // on send button
            send.Style["display"] = "none";
            // get next number
            Getnextnumber(numberid, HiddenField_userid.Value, HiddenField_pid.Value, clientid,1);
            // Loads and claims the next number at once; Label_phon_Click turned the timer off, so
            // it is switched back on.
            Timer1_Tick(sender, e);
           
            Timer1.Enabled = true;

        }

        /// <summary>
        /// Random.Next(1, 10) excludes its upper bound, so the label gets " 1" to " 9" with a
        /// leading space.
        /// </summary>
        void getrandomNumber()
        {
            Random rnd = new Random();
            int id = rnd.Next(1, 10);
            Label_phon.Text=" "+id.ToString();
        }

        /// <summary>
        /// Records the number as sent but not existing (exist 0); Getnextnumber returns before
        /// touching any totals in that case.
        /// </summary>
        protected void Button_no_Click(object sender, EventArgs e)
        {
            string numberid = Session["number"].ToString();
            number.Style["display"] = "block";
            issent.Style["display"] = "none";
            // on send button
            send.Style["display"] = "none";
            // get next number
            // make phone not exist
            string clientid = Session["clientid"].ToString();
            number.Style["display"] = "block";
            issent.Style["display"] = "none";
            // Uses the ids from the hidden fields, which the postback branch of Page_Load restored
            // from ViewState before this handler ran.
            Getnextnumber(numberid, HiddenField_userid.Value, HiddenField_pid.Value, clientid, 0);

            Timer1_Tick(sender, e);
            
            Timer1.Enabled = true;

        }
        /// <summary>
        /// Each tick first releases the row currently in HiddenField1, so a number left unused goes
        /// back to the pool before a new one is claimed.
        /// </summary>
        protected void Timer1_Tick(object sender, EventArgs e)
        {
            Timer1.Enabled = true;
            // get all compigne id
            // make total number free for the selected number
            UnBind();
            try
            {
                SqlConnection connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                string querystring = "SELECT [Campaign ID] FROM [tb_temb] where [User id]=@userid ;";
                string campuser = HiddenField_userid.Value;
                // In sub-user mode the campaigns belong to the parent, so they are looked up under
                // HiddenField_pid.
                if (Request.QueryString.Count >=3)
                {
                    campuser = HiddenField_pid.Value;
                }
                SqlCommand command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@userid", campuser);

                SqlDataReader dr = command.ExecuteReader();
                string compaignid = "";
                if (dr.HasRows)
                {

                    while (dr.Read())
                    {
                        // Builds a list such as "4,9,"; the Substring below drops the final comma,
                        // giving "4,9".
                        compaignid += dr[0]?.ToString() + ",";
                    }

                    connection.Close();

                    HiddenField_compid.Value = compaignid.Substring(0, compaignid.Length - 1);
                }
                else
                {
                    connection.Close();
                    // "-1" and "none" mark that nothing is left; Getnextnumber returns at once
                    // when given "none".
                    HiddenField_compid.Value = "-1";
                    HiddenField1.Value = "none";
                    Label_phon.Text = "All number done";
                    getpriceinfo();
                    // CompleteRequest does not leave this method; the return after it does.
                    System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                    return;
                }

            }
            catch (Exception)
            {
                HiddenField_compid.Value = "-1";
                HiddenField1.Value = "none";
                Label_phon.Text = "All number done";
                getpriceinfo();
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                return;
            }
            // The price box is only shown once numbers run out, so it is hidden while a number is
            // being offered.
            ButtonInfo.Visible = false;
            try
            {
                string inth = "";
                string phone = "";
                string messag = "";
                string clientid = "";
                SqlConnection connection;
                // Repeats until Bind claims a row: another sender may bind the same random row
                // between the select and the update, and then Bind returns false and a new row is
                // drawn.
                while (true)
                {
                    inth = "";
                     phone = "";
                    messag = "";
                     clientid = "";
                    // SqlConnection
                    connection = new SqlConnection(connectionstring);
                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                    connection.Open();
                    string[] camps = HiddenField_compid.Value.Split(',');
                    string campidvalue = "@camp0";
                    // Only parameter names are joined into the SQL; for "4,9" the condition
                    // becomes ([Campaign ID]=@camp0 or [Campaign ID]=@camp1), with the values
                    // bound below.
                    for (int i = 1; i < camps.Length; i++)
                    {
                        campidvalue += " or [Campaign ID]=@camp" + i;
                    }
                    // get ragom
                    string querystring = "select [int],[Phones],[Message],[Client ID] from [PhonesMs] where [int] in (select top 1 [int] from [PhonesMs] where ([Campaign ID]=" + campidvalue + ") and [Sent]=0 and [Bind]=0 order by newid()) ;";
                    SqlCommand command = new SqlCommand(querystring, connection);
                    command.CommandType = System.Data.CommandType.Text;
                    for (int i = 0; i < camps.Length; i++)
                    {
                        command.Parameters.AddWithValue("@camp" + i, camps[i]);
                    }

                    SqlDataReader dr = command.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();

                        inth = dr[0].ToString();
                        phone = dr[1].ToString();
                        messag = dr[2].ToString();
                        clientid = dr[3].ToString();

                        HiddenField1.Value = inth;
                        // Drops "+" and spaces so the number can go straight into the WhatsApp
                        // phone parameter.
                        phone = phone.Replace("+", "");
                        phone = phone.Replace(" ", "");

                        Label_phon.Text = phone;

                        HiddenField_message.Value = messag;
                        HiddenField_clientid.Value = clientid;
                        connection.Close();
                        // The row is shown before it is claimed; if the claim fails, the next loop
                        // pass overwrites the fields with another row.
                        if (Bind(inth))
                        {
                            break;
                        }
                    }
                    else
                    {
                        connection.Close();


                        connection = new SqlConnection(connectionstring);
                        if (connection.State == System.Data.ConnectionState.Open)
                        {
                            connection.Close();
                        }
                        connection.Open();

                        // With no free row, every bound row in these campaigns is released,
                        // including rows held by other senders, and the loop tries again.
                        querystring = "update [PhonesMs] set [Bind]=0 where [Bind]=1 and ([Campaign ID]=" + campidvalue + ");";
                        command = new SqlCommand(querystring, connection);
                        command.CommandType = System.Data.CommandType.Text;
                        for (int i = 0; i < camps.Length; i++)
                        {
                            command.Parameters.AddWithValue("@camp" + i, camps[i]);
                        }

                        int cnt = command.ExecuteNonQuery();
                        // Nothing was bound and nothing was free, so every row in the campaigns
                        // has been sent; the user sees "All number done" and the price summary.
                        if (cnt <= 0)
                        {

                            HiddenField1.Value = "none";
                            Label_phon.Text = "All number done";
                            connection.Close();
                            getpriceinfo();
                            System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                            return;
                        }

                        connection.Close();

                    }
                }

                connection.Close();
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                // Unlike the sign-in error path, the message is percent-escaped here before it
                // goes into the query string.
                Response.Redirect("Error.aspx?error=" + Uri.EscapeDataString(ex.Message), false);
            }
        
    
        }

        // binds the number if it is still free; false when another sender took it first
        bool Bind(string inth)
        {
            // SqlConnection
            using SqlConnection connection = new SqlConnection(connectionstring);
            if (connection.State == System.Data.ConnectionState.Open)
            {
                connection.Close();
            }
            connection.Open();

            // The [Bind]=0 condition means an already claimed row matches nothing, so the affected
            // count tells whether this call won the row.
            string querystring = "update [PhonesMs] set [Bind]=1 where [int]=@id and [Bind]=0 ;";
            SqlCommand command = new SqlCommand(querystring, connection);
            command.CommandType = System.Data.CommandType.Text;
            command.Parameters.AddWithValue("@id", inth ?? "");

            int cnt = command.ExecuteNonQuery();
            return cnt > 0;
        }

        /// <summary>
        /// Frees the row whose id is in HiddenField1, whoever bound it; any database error, for
        /// example when the field holds "none", is swallowed.
        /// </summary>
        void UnBind()
        {
            try
            {
                string inth = HiddenField1.Value;
                // SqlConnection
                using SqlConnection connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();

                string querystring = "update [PhonesMs] set [Bind]=0 where [int]=@id ;";
                SqlCommand command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@id", inth ?? "");

                int cnt = command.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Price is the stored message total times a rate: 0.0285 for a sub-user and 0.035 for a
        /// direct account, so 200 messages give 5.70 and 7.00 EGP after rounding to two places.
        /// </summary>
        void getpriceinfo()
        {
            Label_phon.Visible = true;
            long count = getusermesagecount();
            if(!HiddenField_pid.Value.Equals("0"))
            {
               
                double up = count * 0.0285;
                ButtonInfo.Text = String.Format("Parent Id: {0}\nParent User: {1}\nUser Id: {2}\nFull Name: {3}\nMessages Count: {4}\nPrice: {5} EGP", HiddenField_pid.Value,HiddenField_parent.Value, HiddenField_userid.Value, HiddenField_ufullname.Value, count, Math.Round(up,2));
            }
            else
            {
                double up = count * 0.035;
                ButtonInfo.Text = String.Format("User Id: {0}\nFull Name: {1}\nMessages Count: {2}\nPrice: {3} EGP", HiddenField_userid.Value,  HiddenField_ufullname.Value, count, Math.Round(up, 2));

            }
            ButtonInfo.Visible = true;
        }
        /// <summary>
        /// Reads the stored [Messages sent] total for the signed-in id, from [Users_under] for a
        /// sub-user and from [Users] otherwise; a missing row, NULL or unparsable value leaves 0.
        /// </summary>
        public long getusermesagecount()
        {
            SqlConnection connection = new SqlConnection(connectionstring);
            long cnt = 0;
            string id = HiddenField_userid.Value;
            if (!HiddenField_pid.Value.Equals("0"))
            {
                cnt = 0;
                connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                
                // TOP (10) may return several rows, but only the first one is read.
                string querystring = "SELECT TOP (10)[Messages sent] FROM [Users_under] where [ID]=@id ;";
                SqlCommand command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@id", id ?? "");

                SqlDataReader dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    try
                    {
                        // A NULL column turns into "" through ToString, Parse throws on it, and
                        // the count stays 0.
                        cnt = Int64.Parse(dr[0].ToString());
                    }
                    catch (Exception)
                    {

                    }

                }
                connection.Close();
            }
            else
            {
                connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                string querystring = "SELECT TOP (1)[Messages sent] FROM [Users] where [ID]=@id ;";
                SqlCommand command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@id", id ?? "");

                SqlDataReader dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    try
                    {
                        cnt = Int64.Parse(dr[0].ToString());
                    }
                    catch (Exception)
                    {

                    }

                }
                connection.Close();
            }
                
            
            return cnt;
        }

        // method to get the next 
        public void Getnextnumber(string idhm1,string userid, string pid, string clientid,int exist)
        {
            // "none" is what Timer1_Tick leaves in HiddenField1 when nothing is left, so there is
            // no row to update.
            if (idhm1 == "none")
            {
                return;
            }
            SqlConnection connection = new SqlConnection(connectionstring);
            if (connection.State == System.Data.ConnectionState.Open)
            {
                connection.Close();
            }
            connection.Open();
            string _userid = userid;
            string _pid = pid;
            // For sub-users the parent id goes into [User ID] and the sub-user's own id into [User
            // under id]; the totals below depend on this layout.
            if ( !pid.Equals("0"))
            {
                
                _userid = pid;
                _pid = userid;
            }


            string querystring = "update [PhonesMs] set [User ID]=@userid,[User under id]=@underid,[Sent]=1,[Exist]=@exist,[Bind]=0,[Sent Time]=@senttime where [int]=@id ;";
            SqlCommand command = new SqlCommand(querystring, connection);
            command.CommandType = System.Data.CommandType.Text;
            command.Parameters.AddWithValue("@userid", _userid ?? "");
            command.Parameters.AddWithValue("@underid", _pid ?? "");
            command.Parameters.AddWithValue("@exist", exist);
            // Stored as a formatted string in "MM/dd/yyyy HH:mm:ss.fff" format, taken from server
            // local time plus 10 hours.
            command.Parameters.AddWithValue("@senttime", DateTime.Now.AddHours(10).ToString("MM/dd/yyyy HH:mm:ss.fff"));
            command.Parameters.AddWithValue("@id", idhm1 ?? "");

            int cnt = command.ExecuteNonQuery();
            
            connection.Close();

            // A number marked as not existing changes no totals.
            if (exist ==0)
            {
                return;
            }
            // update client if it is exist
            // get how many exist
            long countclient = 0;
            {
               // get how many exist

                connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                // SQL Server converts 'true' to bit 1, so this counts the client's rows that were
                // sent and exist.
                querystring = "SELECT  count([int]) as [sent count] FROM [PhonesMs] where [Client ID]=@clientid and [Sent]='true' and [Exist]='true';";
                
                command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@clientid", clientid ?? "");

                SqlDataReader dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    try
                    {
                         countclient = Int64.Parse(dr[0].ToString());
                    }
                    catch (Exception)
                    {

                    }

                }
               connection.Close();
                connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                // The count is a long, so only digits are joined into the SQL; the client id goes
                // in as a parameter.
                querystring = "update [clients] set [Total Messages sent]=" + countclient.ToString() + " where [Id]=@clientid ;";
                command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@clientid", clientid ?? "");
                command.ExecuteNonQuery();
                connection.Close();

            }
            connection.Close();

            // The user total is kept on the parent for sub-users, so it counts rows sent by the
            // parent and by all of its sub-users.
            _userid = userid;
            if (!pid.Equals("0"))
            { 
                _userid = pid;
            }
            {
                long count = 0;
                connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                // Counts every existing sent row whose [User ID] is this parent or direct account.
                querystring = "SELECT  count([int]) as [sent count] FROM [PhonesMs] where [User ID]=@userid and [Sent]='true' and [Exist]='true';";

                command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@userid", _userid ?? "");

                SqlDataReader dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    try
                    {
                        count = Int64.Parse(dr[0].ToString());
                    }
                    catch (Exception)
                    {

                    }

                }
                connection.Close();
                connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                querystring = "update [Users] set [Messages sent]=" + count.ToString() + " where [Id]=@userid ;";
                command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@userid", _userid ?? "");
                command.ExecuteNonQuery();
                connection.Close();
            }
            // Only for sub-users: their own total counts rows carrying both the parent id and
            // their own id, and it is written to their [Users_under] row.
            if(!pid.Equals("0"))
            {
                // update uder_under
                long count = 0;
                connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                querystring = "SELECT  count([int]) as [sent count] FROM [PhonesMs] where [User ID]=@userid and [User under id]=@underid and [Sent]='true'  and [Exist]='true';";

                command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@userid", _userid ?? "");
                command.Parameters.AddWithValue("@underid", userid ?? "");

                SqlDataReader dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    try
                    {
                        count = Int64.Parse(dr[0].ToString());
                    }
                    catch (Exception)
                    {

                    }

                }
                connection.Close();
                connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                querystring = "update [Users_under] set [Messages sent]=" + count.ToString() + " where [Id]=@underid ;";
                command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                command.Parameters.AddWithValue("@underid", userid ?? "");
                command.ExecuteNonQuery();
                connection.Close();
            }
        }
        // get random number from db
        void GetRandomPhone()
        {
           // make to false
            UnBind();
            // A single pass of the same random pick Timer1_Tick uses, with no retry when Bind
            // fails and no release of stale binds.
            string idhm1=HiddenField_compid.Value;
            try
            {
                string inth="";
                string phone="";
                string messag = "";
                string clientid = "";
                // SqlConnection
                SqlConnection connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                string[] camps = idhm1.Split(',');
                string campidvalue = "@camp0";
                for(int i=1; i<camps.Length; i++)
                {
                    campidvalue += " or [Campaign ID]=@camp" + i;
                }
                // get ragom
                string querystring = "select [int],[Phones],[Message],[Client ID] from [PhonesMs] where [int] in (select top 1 [int] from [PhonesMs] where ([Campaign ID]=" + campidvalue + ") and [Sent]=0 and [Bind]=0 order by newid()) ;";
                SqlCommand command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                for (int i = 0; i < camps.Length; i++)
                {
                    command.Parameters.AddWithValue("@camp" + i, camps[i]);
                }

                SqlDataReader dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();

                    inth = dr[0].ToString();
                    phone = dr[1].ToString();
                    messag = dr[2].ToString();
                    clientid = dr[3].ToString();
                    phone = phone.Replace("+", "");
                    phone = phone.Replace(" ", "");
                    
                    Label_phon.Text=phone;

                    HiddenField_message.Value= messag;
                    HiddenField1.Value = inth;
                }
                else
                {
                    // With no row left, inth stays "", and the Bind call below then receives an
                    // empty id; any exception from it is swallowed.
                    HiddenField1.Value = "none";
                    Label_phon.Text="All number done";

                    connection.Close();

                }

                connection.Close();
                Bind(inth);
            }
            catch (Exception)
            {
            }
            
           
        }

        /// <summary>
        /// Stops the timer so the number is not replaced while the send panel is open, and places
        /// that panel at the "x,y" pair the client wrote into HiddenField_w_h.
        /// </summary>
        protected void Label_phon_Click(object sender, EventArgs e)
        {
            Timer1.Enabled = false;
            number.Style["display"] = "none";
            issent.Style["display"] = "none";

            send.Style["display"] = "block";
            // "120,340" gives left 120px and top 340px; a value without a comma makes vals[1]
            // throw.
            string[] vals = HiddenField_w_h.Value.Split(',');
            send.Style["left"] = vals[0] + "px";
            send.Style["top"] = vals[1] + "px";
        }
    }
}
