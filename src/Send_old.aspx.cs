/*
 * Hands out phone numbers from the PhonesMs table one at a time, marks each as sent and keeps the
 * per-client, per-user and per-sub-user sent counters in step. There are two paths. In the static
 * Getnextnumber page method, the caller supplies ids that are checked against the session. In the
 * postback path, Timer1_Tick loads campaign ids and a number into hidden fields, and
 * Buttonsend_Click marks that number sent, loads the next one and redirects to a WhatsApp send
 * link for the number just booked. Both paths pick a random unsent row among the listed campaigns,
 * and both book a sub-user's sends under the pid value. getpriceinfo and getusermesagecount turn a
 * stored count into a priced summary once no number remains.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Web.Services;
using System.Runtime.Remoting.Contexts;

namespace whatslink
{
    public partial class Send_old : System.Web.UI.Page
    {
        
        /// <summary>
        /// Read once per page instance from configuration; ToString on the settings entry yields
        /// the connection string itself. Only instance members can reach it, which is why the
        /// static Getnextnumber reads its own copy.
        /// </summary>
        string connectionstring= System.Configuration.ConfigurationManager.ConnectionStrings["dbomabdoConnectionString"].ToString();


        protected void Page_Load(object sender, EventArgs e)
        {
            
            // Runs on every request, first load and postback alike; passing true ends the response
            // once the redirect is issued.
            Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", true);
        }
        /// <summary>
        /// Page method for script callers. It books row idhm1 as sent by the session user and
        /// recounts PhonesMs to refresh the sent counters, then picks a random unsent row from the
        /// comma-separated campaign list compidss. It returns [row id, phone, message, send link,
        /// client id]. The defaults come back unchanged when idhm1 is "none". When no unsent row is
        /// left, slots 0, 1 and 3 hold "none", "All number done" and "#".
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string[] Getnextnumber(string idhm1 , string userid , string pid , string clientid,string compidss)
        {
            // A static method has no page instance, so the instance connectionstring field is out
            // of reach here.
            string connectionstring2 = System.Configuration.ConfigurationManager.ConnectionStrings["dbomabdoConnectionString"].ToString();

            string[] resut = new string[5] { "none", "none", "none", "none", "0" };
            // The caller passes "none" when it holds no current row; no update or pick happens
            // then.
            if (idhm1 == "none")
            {
                return resut;
            }
            var session = HttpContext.Current.Session;
            // Both ids come from the caller, so they must match the session: the session id must
            // equal userid, and the session pid, read as "0" when absent, must equal pid. A
            // missing session id also fails.
            if (session["id"] == null || session["id"].ToString() != userid || (session["pid"]?.ToString() ?? "0") != pid)
            {
                throw new HttpException(403, "User not Found");
            }
            SqlConnection con = new SqlConnection(connectionstring2);
            String str;
            SqlCommand cmd;
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            // The finally below closes whichever connection con refers to last; every step creates
            // a fresh connection and closes it itself.
            try
            {
            int value1;
            //update to user to send
            string userid_tosend= userid;
            string userid_under = pid;

            // A non-zero pid marks a sub-user: the row is booked under pid with userid in [User
            // under id]. Example: userid 12, pid 4 gives [User ID]=4, [User under id]=12; with pid
            // "0" it gives [User ID]=12, [User under id]=0.
            if (!pid.Equals("0"))
            {
                userid_tosend = pid;
                userid_under = userid;
            }
            // The sent time goes in as a literal built from the server clock plus ten hours, month
            // first, with milliseconds; only the ids are parameters.
            str = "update [PhonesMs] set [User ID]=@userid_tosend,[User under id]=@userid_under,[Sent]=1,[Sent Time]='" + DateTime.Now.AddHours(10).ToString("MM/dd/yyyy HH:mm:ss.fff") + "' where [int]=@idhm1 ;";
            cmd = new SqlCommand(str, con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@userid_tosend", userid_tosend);
            cmd.Parameters.AddWithValue("@userid_under", userid_under);
            cmd.Parameters.AddWithValue("@idhm1", idhm1);
            value1 = cmd.ExecuteNonQuery();
            con.Close();
            long sentcount = 0;
            

            //get all time sent count
            sentcount = 0;
            con = new SqlConnection(connectionstring2);
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            // Recounts every sent row for the client instead of incrementing, so each call resets
            // the stored total to the counted value.
            str = "SELECT  count([int]) as [sent count] FROM [PhonesMs] where [Client ID]=@clientid and [Sent]='true';";
            SqlCommand cmd1 = new SqlCommand(str, con);
            cmd1.CommandType = System.Data.CommandType.Text;
            cmd1.Parameters.AddWithValue("@clientid", clientid);
            SqlDataReader reader1 = cmd1.ExecuteReader();
            if (reader1.HasRows)
            {
                reader1.Read();
                try
                {
                    // If the value does not parse, the exception is swallowed and sentcount stays
                    // 0, which is what the next update then writes.
                    sentcount = long.Parse(reader1[0].ToString());
                }
                catch (Exception ex)
                {
                }

            }
            
            con.Close();

            con = new SqlConnection(connectionstring2);
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            // sentcount is a long, so only its digits and an optional sign reach the SQL text.
            str = "update [clients] set [Total Messages sent]=" + sentcount.ToString() + " where [Id]=@clientid ;";
            cmd = new SqlCommand(str, con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@clientid", clientid);
            cmd.ExecuteNonQuery();
            con.Close();


            // userid_tosend is reused for the user counter and for the link text: pid for a
            // sub-user, else userid.
            userid_tosend = userid;
            if (!pid.Equals("0"))
            {
                userid_tosend = pid ;
            }

            // get user count count
            sentcount = 0;
            con = new SqlConnection(connectionstring2);
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            // Counts all sent rows booked to that id, which includes rows a sub-user booked under
            // it.
            str = "SELECT  count([int]) as [sent count] FROM [PhonesMs] where [User ID]=@userid_tosend and [Sent]='true';";
            SqlCommand cmd2 = new SqlCommand(str, con);
            cmd2.CommandType = System.Data.CommandType.Text;
            cmd2.Parameters.AddWithValue("@userid_tosend", userid_tosend);
            SqlDataReader reader2 = cmd2.ExecuteReader();
            if (reader2.HasRows)
            {
                reader2.Read();
                try
                {
                    sentcount = long.Parse(reader2[0].ToString());
                }
                catch (Exception ex)
                {
                }

            }

            con.Close();


            
            con = new SqlConnection(connectionstring2);
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            str = "update [Users] set [Messages sent]=" + sentcount.ToString() + " where [Id]=@userid_tosend ;";
            cmd = new SqlCommand(str, con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@userid_tosend", userid_tosend);
            cmd.ExecuteNonQuery();
            con.Close();

            // Sub-users only: their own count is the sent rows booked to pid with this userid in
            // [User under id], stored on their Users_under row.
            if (!pid.Equals("0"))
            {
                //get total count
                sentcount = 0;
                con = new SqlConnection(connectionstring2);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();
                str = "SELECT  count([int]) as [sent count] FROM [PhonesMs] where [User ID]=@userid_tosend and [User under id]=@userid and [Sent]='true';";
                SqlCommand cmd3 = new SqlCommand(str, con);
                cmd3.CommandType = System.Data.CommandType.Text;
                cmd3.Parameters.AddWithValue("@userid_tosend", userid_tosend);
                cmd3.Parameters.AddWithValue("@userid", userid);
                SqlDataReader reader3 = cmd3.ExecuteReader();
                if (reader3.HasRows)
                {
                    reader3.Read();
                    try
                    {
                        sentcount = long.Parse(reader3[0].ToString());
                    }
                    catch (Exception ex)
                    {
                    }

                }
                con.Close();

                
                con = new SqlConnection(connectionstring2);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();
                str = "update [Users_under] set [Messages sent]=" + sentcount.ToString() + " where [Id]=@userid ;";
                cmd = new SqlCommand(str, con);
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.AddWithValue("@userid", userid);
                cmd.ExecuteNonQuery();
                con.Close();
            }
            
            try
            {
                //update
                string idhm = "";
                string phonenu1 = "";
                string message1 = "";
                //choasen randon number
                con = new SqlConnection(connectionstring2);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();

                // One OR clause per id. Example: compidss "5,7" yields "@camp0 or [Campaign
                // ID]=@camp1", wrapped by the query as ([Campaign ID]=@camp0 or [Campaign
                // ID]=@camp1). An empty compidss still splits into one empty element bound to
                // @camp0.
                var compidstring = compidss.Split(',');

                String campidvalue = "@camp0";
                for (int i = 1; i < compidstring.Length; i++)
                {
                    campidvalue = campidvalue + " or [Campaign ID]=@camp" + i;
                }

                // The inner query orders the unsent rows of those campaigns by newid() and keeps
                // one, so the pick is random; the outer query fetches its columns. The row is not
                // marked here but when its id returns as idhm1 on the next call.
                str = "select [int],[Phones],[Message],[Client ID] from [PhonesMs] where [int] in (select top 1 [int] from [PhonesMs] where ([Campaign ID]=" + campidvalue + ") and [Sent]=0 order by newid()) ;";
                cmd = new SqlCommand(str, con);
                cmd.CommandType = System.Data.CommandType.Text;
                // Names must match the @campN placeholders built above, index for index.
                for (int i = 0; i < compidstring.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@camp" + i, compidstring[i]);
                }
                SqlDataReader reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    idhm = reader[0].ToString();
                    phonenu1 = reader[1].ToString();
                    message1 = reader[2].ToString();
                    string client2 = reader[3].ToString();
                    resut[0] = idhm;
                    // Plus signs and spaces are removed before the number goes into the link's
                    // phone parameter.
                    phonenu1 = phonenu1.Replace("+", "");
                    phonenu1 = phonenu1.Replace(" ", "");
                    resut[1] = phonenu1;
                    resut[2] = message1;
                    // The text opens with userid_tosend and a space, then the escaped message; the
                    // phone and id are appended unescaped.
                    string url = "https://api.whatsapp.com/send/?phone=" + phonenu1 + "&text=" + userid_tosend +" " + Uri.EscapeDataString(message1);
                    resut[3] = url;
                    resut[4] = client2;
                }
                else
                {
                    // Slot 2 keeps "none" and slot 4 keeps "0" from the defaults.
                    resut[0] = "none";
                    resut[1] = "All number done";
                    resut[3] = "#";
                    con.Close();
                    return resut;
                }
                con.Close();
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            
            catch (Exception ex)
            {
                throw;
            }
            
            return resut;
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Each tick toggles the send and number panels by HiddenField_timerstop, loads the
        /// campaign ids for the session user into HiddenField_compid, then picks one random unsent
        /// number. It fills the hidden fields, label and link that Buttonsend_Click reads later.
        /// Both failure branches end in getpriceinfo, so the summary replaces the number.
        /// </summary>
        protected void Timer1_Tick(object sender, EventArgs e)
        {
            // When "yes", the tick only shows senddiv and returns without touching the database.
            if (HiddenField_timerstop.Value=="yes")
            {
                senddiv.Style["display"] = "block";
                number.Style["display"] = "none";
                return;
            }
            else
            {
                
                senddiv.Style["display"] = "none";
                number.Style["display"] = "block";
            }
            try
            {
                //get campaign id for numbers
                using SqlConnection con = new SqlConnection(connectionstring);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();
                // The session value is placed into the SQL text as it is.
                string str = "SELECT [Campaign ID] FROM [tb_temb] where [User id]=" + Session["id"] + " ;";
                // With four or more session entries, Session["pid"] is used instead of
                // Session["id"].
                if (Session.Count >= 4)
                {
                    str = "SELECT [Campaign ID] FROM [tb_temb] where [User id]=" + Session["pid"] + " ;";
                }
                SqlCommand cmd = new SqlCommand(str, con);
                cmd.CommandType = System.Data.CommandType.Text;
                SqlDataReader reader = cmd.ExecuteReader();

                String compids="";
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        compids = compids + reader[0] + ",";
                    }
                    // Ids are joined with a trailing comma that Substring drops. Example: rows 3
                    // and 9 give "3,9," and then "3,9".
                    HiddenField_compid.Value = compids.Substring(0,compids.Length-1);
                }
                else
                {
                    con.Close();
                    // "-1" marks no campaigns; HiddenField1 "none" makes Buttonsend_Click and
                    // Label_phon_Click1 return early.
                    HiddenField_compid.Value = "-1";
                    HiddenField1.Value = "none";
                    Label_phon.Text = "All number done";
                    sendbtn.HRef  = "#";
                    getpriceinfo();
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                    return;
                }
                con.Close();
                
            }
            catch (Exception ex)
            {
                HiddenField_compid.Value = "-1";
                HiddenField1.Value = "none";
                Label_phon.Text = "All number done";
                sendbtn.HRef = "#";
                getpriceinfo();
                HttpContext.Current.ApplicationInstance.CompleteRequest();
                return;
            }
            



            // The price summary stays hidden while a number is on offer.
            ButtonInfo.Visible = false;
            try
            {
                //update
                string idhm = "";
                string phonenu1 = "";
                string message1 = "";
                //choasen randon number
                using SqlConnection con = new SqlConnection(connectionstring);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();

                // Same OR-clause build as in Getnextnumber, fed from the field set above.
                var compidstring = HiddenField_compid.Value.Split(',');

                String campidvalue = "@camp0";
                for (int i=1;i< compidstring.Length;i++)
                {
                    campidvalue = campidvalue + " or [Campaign ID]=@camp" + i;
                }

                string str = "select [int],[Phones],[Message],[Client ID] from [PhonesMs] where [int] in (select top 1 [int] from [PhonesMs] where ([Campaign ID]=" + campidvalue + ") and [Sent]=0 order by newid()) ;";
                SqlCommand cmd = new SqlCommand(str, con);
                cmd.CommandType = System.Data.CommandType.Text;
                for (int i = 0; i < compidstring.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@camp" + i, compidstring[i]);
                }
                SqlDataReader reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    idhm = reader[0].ToString();
                    phonenu1 = reader[1].ToString();
                    message1 = reader[2].ToString();
                    string client2 = reader[3].ToString();
                    // HiddenField1 holds the chosen row id; Buttonsend_Click marks that row sent
                    // on the next postback.
                    HiddenField1.Value = idhm;
                    phonenu1 = phonenu1.Replace("+", "");
                    phonenu1 = phonenu1.Replace(" ", "");
                    Label_phon.Text = phonenu1;
                    TextBox_message.Text = message1;
                    HiddenField_message.Value = message1;
                    HiddenField_clientid.Value = client2;
                    // The assignment inside the call stores message1 in HiddenField_message and
                    // passes the same value on. Here the text is prefixed with HiddenField_userid,
                    // not with pid as in the other two paths.
                    string url = "https://api.whatsapp.com/send/?phone=" + Label_phon.Text + "&text=" + HiddenField_userid.Value + " " + Uri.EscapeDataString(HiddenField_message.Value=message1);
                    sendbtn.HRef = url;
                }
                else
                {
                    HiddenField1.Value = "none";
                    Label_phon.Text = "All number done";
                    sendbtn.HRef = "#";
                    con.Close();
                    getpriceinfo();
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                    return;
                }
                con.Close();
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            catch(Exception ex)
            {
                HiddenField1.Value = "none";
                // Any error shows its message in place of the phone number.
                Label_phon.Text = ex.Message;
                sendbtn.HRef = "#";
            }
        }
        /// <summary>
        /// Swaps the button back to the label, reads the stored count and writes a summary with a
        /// price. When HiddenField_pid is not "0", the rate is 0.0285 per message and pid is
        /// listed; otherwise it is 0.035. Example: 200 messages give 5.7 or 7, rounded to two
        /// places.
        /// </summary>
        private void getpriceinfo()
        {
            Label_phon.Visible = (true);
            Buttonsend.Visible = (false);
            
            long messagecount = getusermesagecount();
            //get message price
            if (!HiddenField_pid.Value.Equals("0"))
            {
                //get priceperone
                Double pricesm = messagecount * 0.0285;
                ButtonInfo.Text = String.Format("Parent Id: {0}\nParent User: {1}\nUser Id: {2}\nFull Name: {3}\nMessages Count: {4}\nPrice: {5} EGP", HiddenField_pid.Value, HiddenField_parent.Value, HiddenField_userid.Value, HiddenField_ufullname.Value, messagecount, Math.Round(pricesm, 2));
            }
            else
            {
                //get priceperone
                Double pricesm = messagecount * 0.035;
                ButtonInfo.Text = String.Format("User Id: {0}\nFull Name: {1}\nMessages Count: {2}\nPrice: {3} EGP", HiddenField_userid.Value, HiddenField_ufullname.Value, messagecount, Math.Round(pricesm, 2));
            }
            
            ButtonInfo.Visible = (true);
        }

        /// <summary>
        /// Works through inline styles: shows the send link and hides the number button.
        /// </summary>
        protected void Label_phon_Click(object sender, EventArgs e)
        {
            sendbtn.Style["display"] = "block";
            Label_phon.Style["display"] = "none";
        }

        /// <summary>
        /// Books the row in HiddenField1 as sent and raises the client, user and, for sub-users,
        /// Users_under counters by one in SQL. It then loads the next random number and redirects
        /// to a send link for the number just booked. The link is built from Label_phon.Text and
        /// TextBox_message.Text before the next row overwrites them, so the order matters.
        /// </summary>
        protected void Buttonsend_Click(object sender, EventArgs e)
        {
            Label_phon.Visible = (true);
            Buttonsend.Visible = (false);

            var connectionstring2 = ConfigurationManager.ConnectionStrings["dbomabdoConnectionString"].ToString();

            if (HiddenField1.Value == "none")
            {
                return;
            }
            // Ids are taken from the session, overwriting what the hidden fields held; a missing
            // pid becomes "0".
            HiddenField_userid.Value = Session["id"]?.ToString();
            HiddenField_pid.Value = Session["pid"]?.ToString() ?? "0";

            //update to user to send
            SqlConnection con = new SqlConnection(connectionstring2);
            String str;
            SqlCommand cmd;
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            int value1;
            //update to user to send
            string userid_tosend = HiddenField_userid.Value;
            string userid_under = HiddenField_pid.Value;

            if (!HiddenField_pid.Value.Equals("0"))
            {
                userid_tosend = HiddenField_pid.Value;
                userid_under = HiddenField_userid.Value;
            }
            str = "update [PhonesMs] set [User ID]=@userid_tosend,[User under id]=@userid_under,[Sent]=1,[Sent Time]='" + DateTime.Now.AddHours(10).ToString("MM/dd/yyyy HH:mm:ss.fff") + "' where [int]=@idhm ;";
            cmd = new SqlCommand(str, con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@userid_tosend", userid_tosend);
            cmd.Parameters.AddWithValue("@userid_under", userid_under);
            cmd.Parameters.AddWithValue("@idhm", HiddenField1.Value);
            value1 = cmd.ExecuteNonQuery();
            con.Close();
            long sentcount = 0;


            //get all time sent count
            sentcount = 0;
            con = new SqlConnection(connectionstring2);
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            // The update below increments the column in SQL, so it does not rely on the value read
            // here.
            string str33 = "SELECT TOP (1) [Total Messages sent] FROM [clients] where [Id] =@clientid ;";
            SqlCommand cmd1 = new SqlCommand(str33, con);
            cmd1.CommandType = System.Data.CommandType.Text;
            cmd1.Parameters.AddWithValue("@clientid", HiddenField_clientid.Value);
            SqlDataReader reader1 = cmd1.ExecuteReader();
            if (reader1.HasRows)
            {
                reader1.Read();
                try
                {
                    sentcount = long.Parse(reader1[0].ToString());
                }
                catch (Exception ex)
                {
                }

            }

            con.Close();
            sentcount = sentcount + 1;

            con = new SqlConnection(connectionstring2);
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            str = "update [clients] set [Total Messages sent]=[Total Messages sent]+1 where [Id]=@clientid ;";
            cmd = new SqlCommand(str, con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@clientid", HiddenField_clientid.Value);
            cmd.ExecuteNonQuery();
            con.Close();


            userid_tosend = HiddenField_userid.Value;
            if (!HiddenField_pid.Value.Equals("0"))
            {
                userid_tosend = HiddenField_pid.Value;
            }

            // get user count count
            sentcount = 0;
            con = new SqlConnection(connectionstring2);
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            // This read plus one is the user's new count, used for the summary when no number
            // remains, unless the sub-user branch replaces it.
            str33 = "SELECT TOP (1)[Messages sent] FROM [Users] where [ID]=@userid_tosend ;";
            SqlCommand cmd2 = new SqlCommand(str33, con);
            cmd2.CommandType = System.Data.CommandType.Text;
            cmd2.Parameters.AddWithValue("@userid_tosend", userid_tosend);
            SqlDataReader reader2 = cmd2.ExecuteReader();
            if (reader2.HasRows)
            {
                reader2.Read();
                try
                {
                    sentcount = long.Parse(reader2[0].ToString());
                }
                catch (Exception ex)
                {
                }

            }

            con.Close();

            sentcount = sentcount + 1;

            con = new SqlConnection(connectionstring2);
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Open();
            str = "update [Users] set [Messages sent]=[Messages sent]+1 where [Id]=@userid_tosend ;";
            cmd = new SqlCommand(str, con);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("@userid_tosend", userid_tosend);
            cmd.ExecuteNonQuery();
            con.Close();

            if (!HiddenField_pid.Value.Equals("0"))
            {
                //get total count
                sentcount = 0;
                con = new SqlConnection(connectionstring2);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();
                // Only the first of up to ten rows is read; for a sub-user this count plus one
                // becomes sentcount for the summary.
                str33 = "SELECT TOP (10)[Messages sent] FROM [Users_under] where [ID]=@userid ;";
                SqlCommand cmd3 = new SqlCommand(str33, con);
                cmd3.CommandType = System.Data.CommandType.Text;
                cmd3.Parameters.AddWithValue("@userid", HiddenField_userid.Value);
                SqlDataReader reader3 = cmd3.ExecuteReader();
                if (reader3.HasRows)
                {
                    reader3.Read();
                    try
                    {
                        sentcount = long.Parse(reader3[0].ToString());
                    }
                    catch (Exception ex)
                    {
                    }

                }
                con.Close();
                sentcount = sentcount + 1;

                con = new SqlConnection(connectionstring2);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();
                str = "update [Users_under] set [Messages sent]=[Messages sent]+1 where [Id]=@userid ;";
                cmd = new SqlCommand(str, con);
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.AddWithValue("@userid", HiddenField_userid.Value);
                cmd.ExecuteNonQuery();
                con.Close();
            }

            try
            {
                //update
                string idhm = "";
                string phonenu1 = "";
                // Starts as the shown message so the link carries the message of the number being
                // booked.
                string message1 = TextBox_message.Text;
                //choasen randon number
                con = new SqlConnection(connectionstring2);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();

                var compidstring = HiddenField_compid.Value.Split(',');

                String campidvalue = "@camp0";

                for (int i = 1; i < compidstring.Length; i++)
                {
                    campidvalue = campidvalue + " or [Campaign ID]=@camp" + i;
                }

                // Built before the query while Label_phon.Text still holds the booked number; the
                // next row overwrites it below.
                string url = "https://api.whatsapp.com/send/?phone=" + Label_phon.Text + "&text=" + userid_tosend + " " + Uri.EscapeDataString(message1);
                str = "select [int],[Phones],[Message],[Client ID] from [PhonesMs] where [int] in (select top 1 [int] from [PhonesMs] where ([Campaign ID]=" + campidvalue + ") and [Sent]=0 order by newid()) ;";
                cmd = new SqlCommand(str, con);
                cmd.CommandType = System.Data.CommandType.Text;
                for (int i = 0; i < compidstring.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@camp" + i, compidstring[i]);
                }
                SqlDataReader reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    idhm = reader[0].ToString();
                    phonenu1 = reader[1].ToString();
                    message1 = reader[2].ToString();
                    string client2 = reader[3].ToString();
                    HiddenField1.Value = idhm;
                    phonenu1 = phonenu1.Replace("+", "");
                    phonenu1 = phonenu1.Replace(" ", "");
                    Label_phon.Text = phonenu1;
                    TextBox_message.Text = message1;
                    HiddenField_clientid.Value = client2;
                }
                else
                {
                    // With no next number, the summary is priced from sentcount at the
                    // getpriceinfo rates, and the browser still goes to the booked number's link.
                    HiddenField1.Value = "none";
                    Label_phon.Text = "All number done";
                    con.Close();
                    //get priceperone
                    if (!HiddenField_pid.Value.Equals("0"))
                    {
                        //get priceperone
                        Double pricesm = sentcount * 0.0285;
                        ButtonInfo.Text = String.Format("Parent Id: {0}\nParent User: {1}\nUser Id: {2}\nFull Name: {3}\nMessages Count: {4}\nPrice: {5} EGP", HiddenField_pid.Value, HiddenField_parent.Value, HiddenField_userid.Value, HiddenField_ufullname.Value, sentcount, Math.Round(pricesm, 2));
                    }
                    else
                    {
                        //get priceperone
                        Double pricesm = sentcount * 0.035;
                        ButtonInfo.Text = String.Format("User Id: {0}\nFull Name: {1}\nMessages Count: {2}\nPrice: {3} EGP", HiddenField_userid.Value, HiddenField_ufullname.Value, sentcount, Math.Round(pricesm, 2));
                    }
                    ButtonInfo.Visible = (true);
                    Response.Redirect(url);
                    return;
                }
                con.Close();
                // Re-enables the timer so ticks resume after this postback.
                Timer1.Enabled = true;
                Label_phon.Visible = (true);
                Buttonsend.Visible = (false);
                // Redirect ends the response by throwing ThreadAbortException; the catch filter
                // lets that exception pass so the redirect completes.
                Response.Redirect(url);
            }

            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))
            {
                Label_phon.Text = ex.Message;
            }
        }

        /// <summary>
        /// Shows the send button in place of the number, unless no row is held.
        /// </summary>
        protected void Label_phon_Click1(object sender, EventArgs e)
        {
            //some how user add a .
            if (HiddenField1.Value == "none")
            {
                return;
            }
            Label_phon.Visible = (false);
            Buttonsend.Visible = (true);
        }

        /// <summary>
        /// Returns the stored sent count for HiddenField_userid: from Users_under when
        /// HiddenField_pid is not "0", else from Users. It returns 0 when no row matches or the
        /// value does not parse, and only the first row is read.
        /// </summary>
        public long getusermesagecount()
        {
            SqlConnection con = new SqlConnection(connectionstring);
            long sentcount = 0;
            string userid_tosend = HiddenField_userid.Value;
            if (!HiddenField_pid.Value.Equals("0"))
            {
                // get user count count
                sentcount = 0;
                con = new SqlConnection(connectionstring);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();
                String str33 = "SELECT TOP (10)[Messages sent] FROM [Users_under] where [ID]=@userid_tosend ;";
                SqlCommand cmd = new SqlCommand(str33, con);
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.AddWithValue("@userid_tosend", userid_tosend);
                SqlDataReader reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    try
                    {
                        sentcount = long.Parse(reader[0].ToString());
                    }
                    catch (Exception ex)
                    {
                    }

                }
                con.Close();
            }
            else
            {
                // get user count count
                con = new SqlConnection(connectionstring);
                if (con.State == System.Data.ConnectionState.Open)
                {
                    con.Close();
                }
                con.Open();
                String str33 = "SELECT TOP (1)[Messages sent] FROM [Users] where [ID]=@userid_tosend ;";
                SqlCommand cmd2 = new SqlCommand(str33, con);
                cmd2.CommandType = System.Data.CommandType.Text;
                cmd2.Parameters.AddWithValue("@userid_tosend", userid_tosend);
                SqlDataReader reader2 = cmd2.ExecuteReader();
                if (reader2.HasRows)
                {
                    reader2.Read();
                    try
                    {
                        sentcount = long.Parse(reader2[0].ToString());
                    }
                    catch (Exception ex)
                    {
                    }

                }

                con.Close();

            }
            return sentcount;
        }

        protected void HiddenField_compid_ValueChanged(object sender, EventArgs e)
        {
        }
    }
}
