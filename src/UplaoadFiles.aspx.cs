/*
 * Lets only a signed-in account with Permissions "1" upload a picture, video or file, and records
 * where the upload can be found. The credentials come from Session and are checked against
 * [Users]; any mismatch or database error ends on Error.aspx. The "type" query value sets the
 * label, and that label then chooses which [tb_files] column receives the file's URL. Each posted
 * file is checked against an extension list, saved under a timestamped name in uploadFiles, and
 * its public URL is written into that column.
 */
using System;
using System.Linq;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;

namespace whatslink
{
    public partial class UplaoadFiles : System.Web.UI.Page
    {
        /// <summary>
        /// Each query below opens its own connection from this configured string.
        /// </summary>
        string connectionstring = ConfigurationManager.ConnectionStrings["dbomabdoConnectionString"].ToString();
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string userid = "";
                using SqlConnection connection = new SqlConnection(connectionstring);
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection.Open();
                string querystring = "SELECT TOP (1) [ID],[User Name],[Pass Word],[Login Date],[Permissions] FROM [Users] where [User Name]=@user and [Pass Word]=@password ;";
                SqlCommand command = new SqlCommand(querystring, connection);
                command.CommandType = System.Data.CommandType.Text;
                // Missing session values become "", which matches no row and takes the "User not
                // Found" path.
                command.Parameters.AddWithValue("@user", Session["user"]?.ToString() ?? "");
                command.Parameters.AddWithValue("@password", Session["password"]?.ToString() ?? "");
                SqlDataReader dr = command.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    userid = dr[0].ToString();
                    string user = dr[1].ToString();
                    string password = dr[2].ToString();
                    string permissions = dr[4].ToString();
                    // Besides an ordinal, case-sensitive recheck of name and password, the
                    // account's Permissions text must be exactly "1".
                    if (user != Session["user"].ToString() || password != Session["password"].ToString() || permissions != "1")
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
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                Response.Redirect("Error.aspx?error=" + ex.Message, false);
                return;
            }
           
            try
            {
             
                // A missing or unknown type leaves the label's markup text, and the default query
                // further down then applies.
                if (Request.QueryString["type"] == "picture")
                {
                    lablehm.InnerText = "picture";
                }
                else if(Request.QueryString["type"] == "video")
                {
                    lablehm.InnerText = "video";
                }
                else if (Request.QueryString["type"] == "file")
                {
                    lablehm.InnerText = "file";
                }
            }
            catch (Exception)
            {
            }

            // Enumerating Request.Files yields the form field names, and each one is used to look
            // up its posted file.
            foreach (string key in Request.Files)
            {
                HttpPostedFile file = Request.Files[key];

                double count = file.ContentLength;

                string size = "0 bytes";
                // Sizes are shown in the largest unit that reaches 1: 1,572,864 bytes gives "1.5
                // Mb", 2,048 gives "2 Kb", and 500 gives "500 Bytes".
                if(count / 1024 / 1024 >= 1)
                {
                    size = Math.Round(count / 1024 / 1024, 2).ToString() + " Mb";
                }
                else if(count / 1024 >= 1)
                {
                    size = Math.Round(count / 1024, 2).ToString() + " Kb";
                }
                else
                {
                    size = count.ToString() + " Bytes";
                }


                string filename = file.FileName;
                string ext = "";
                if (!String.IsNullOrEmpty(filename))
                {
                    ext = System.IO.Path.GetExtension(filename);
                }
                // The extension is lowercased before the check, so ".JPG" passes; a name with no
                // extension gives "", which fails, and the return skips any files not yet
                // processed.
                if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".webp", ".mp4", ".3gp", ".mov", ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".txt", ".csv", ".zip" }.Contains(ext.ToLowerInvariant()))
                {
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "CallMyFunction", "alert('File not support');", true);
                    return;
                }
                // The name is "HM" followed by a timestamp down to milliseconds, and the original
                // extension is added back when saving.
                string filarname = "HM" + DateTime.Now.ToString("yyyMMddHHmmssfff");

                string filepath = Server.MapPath("~/uploadFiles/") + filarname + ext;
                file.SaveAs(filepath);

                // The stored URL is a fixed base address plus the saved file name, not the local
                // path used by SaveAs.
                string absoluet = "http://uploads.example/uploadFiles/" + filarname + ext;

                // The table is used as a single record: an empty table gets one inserted row, and
                // otherwise the UPDATE with no WHERE sets the column on every row.
                string querymessag = "if(select count([id]) from [tb_files]) =0 insert into [tb_files]([Picture],[Video],[File]) values(N'test',N'',N'') else update [tb_files] set [Picture]=@url";
              
                if (lablehm.InnerText == "picture")
                {
                    querymessag = "if(select count([id]) from [tb_files]) =0 insert into [tb_files]([Picture],[Video],[File]) values(@url,N'',N'') else update [tb_files] set [Picture]=@url";
                }
                else if (lablehm.InnerText == "video")
                {
                    // For a video upload into an empty table, the insert is ('', url, '');
                    // otherwise only [Video] changes and the other columns keep their values.
                    querymessag = "if(select count([id]) from [tb_files]) =0 insert into [tb_files]([Picture],[Video],[File]) values(N'',@url,N'') else update [tb_files] set [Video]=@url";
                }
                else if (lablehm.InnerText == "file")
                {
                    querymessag = "if(select count([id]) from [tb_files]) =0 insert into [tb_files]([Picture],[Video],[File]) values(N'',N'',@url) else update [tb_files] set [File]=@url";
                }
                try
                {
                    // SqlConnection
                    using SqlConnection connection = new SqlConnection(connectionstring);
                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                    connection.Open();
                    filename = filename.Replace("'", "''");

                    SqlCommand command = new SqlCommand(querymessag, connection);
                    command.CommandType = System.Data.CommandType.Text;
                    command.Parameters.AddWithValue("@url", absoluet);

                    // update messag
                    command.ExecuteNonQuery();
                    connection.Close();
                }
                catch (Exception ex)
                {
                    // A database error after the file has already been saved still ends on the
                    // error page, with the message escaped.
                    Response.Redirect("Error.aspx?error=" + Uri.EscapeDataString(ex.Message), false);
                    return;
                }
            }
        }
    }
}
