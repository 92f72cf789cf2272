/*
 * Lets a signed-in account upload .txt files and records each one in the UploadedFile table.
 * Page_Load first looks up the name and password held in Session in the Users table. It sends the
 * browser to Error.aspx unless such a row exists with Permissions equal to "1". Only then does it
 * walk the posted files, building a size string for each, checking its extension and resolved
 * path, saving it and inserting a database row. Nothing tests IsPostBack, so the account check
 * runs on every request.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace whatslink
{
    public partial class upload : System.Web.UI.Page
    {
        string connectionstring = ConfigurationManager.ConnectionStrings["dbomabdoConnectionString"].ToString();
        protected void Page_Load(object sender, EventArgs e)
        {

            {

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
                        string permissions = reader[4].ToString();

                        // C# != is an ordinal, case-sensitive test, so if the database collation
                        // ignores case, a row that differs only in case is still refused; any
                        // Permissions text other than "1" is refused too.
                        if (u_name != Session["user"].ToString() || p_word != Session["password"].ToString() || permissions != "1")
                        {


                            conn.Close();
                            // Redirect is called with endResponse false, so it does not stop the
                            // thread; the return is what keeps the method from reaching the file
                            // loop.
                            HttpContext.Current.ApplicationInstance.CompleteRequest();
                            Response.Redirect("Error.aspx?error=User not Found 😭😭😭😭😭", false);
                            return;
                        }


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
                    // A database or session error ends the method here, so no posted file is
                    // processed.
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                    Response.Redirect("Error.aspx?error=" + ex.Message, false);
                    return;
                }
            }
            foreach (string FileTagName in Request.Files)
            {
                HttpPostedFile file = Request.Files[FileTagName];

                double FileSize = file.ContentLength;  // byte
                string FileSizer = "0 bytes";
                // Size text in binary units, rounded to two places: 1,572,864 bytes gives "1.5
                // Mb", 2,048 gives "2 Kb", 500 gives "500 Bytes"; every branch assigns, so the
                // initial value is always replaced.
                if (FileSize / 1024 / 1024 >= 1)
                {
                    FileSizer = Math.Round((FileSize / 1024.00 / 1024.00), 2).ToString() + " Mb"; // megabytes
                }

                else if (FileSize / 1024 >= 1)
                {
                    FileSizer = Math.Round((FileSize / 1024.00), 2).ToString() + " Kb";
                }
                else
                {
                    FileSizer = FileSize.ToString() + " Bytes";

                }




                string filename = Path.GetFileName(file.FileName);
                string Extension = "";

                if (!string.IsNullOrEmpty(filename))
                {
                    Extension = Path.GetExtension(filename);
                }

                // The comparison is ordinal and case-sensitive, so "notes.TXT" is refused, as is a
                // file with no name (empty extension); the return also abandons any later files in
                // the loop.
                if (!Extension.Equals(".txt"))
                {
                   
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "CallMyFunction", "alert('File not support');", true);
                    return;
                }

                // Both paths are made absolute so the prefix test compares like with like; a
                // combined path that resolves outside the upload folder is refused.
                string UploadFolder = Path.GetFullPath(Server.MapPath("~/upload/"));
                string FilePath = Path.GetFullPath(Path.Combine(UploadFolder, filename));
                if (!FilePath.StartsWith(UploadFolder, StringComparison.OrdinalIgnoreCase))
                {
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "CallMyFunction", "alert('File not support');", true);
                    return;
                }
                // The file is written before its database row, so if the insert below fails, the
                // saved file stays in the upload folder.
                file.SaveAs(FilePath);

                try
                {

                    using SqlConnection conn = new SqlConnection(connectionstring);
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Open();



                    string sqlu = "insert into [UploadedFile]([File Name],[Uploaded date],[File Size])" +
                     "values(@filename,@uploaded,@size)";

                    SqlCommand commandu = new SqlCommand(sqlu, conn);
                    commandu.CommandType = System.Data.CommandType.Text;
                    commandu.Parameters.AddWithValue("@filename", filename);
                    // The timestamp is the server's local time plus ten hours, stored as text in
                    // month/day/year order with milliseconds.
                    commandu.Parameters.AddWithValue("@uploaded", DateTime.Now.AddHours(10).ToString("MM/dd/yyyy HH:mm:ss.fff"));
                    commandu.Parameters.AddWithValue("@size", FileSizer);
                    commandu.ExecuteNonQuery();

                    conn.Close();
                }
                catch (Exception ex)
                {
                    // The message is URL-escaped before going into the query string; the return
                    // stops the loop, so the remaining files are neither saved nor recorded.
                    Response.Redirect("Error.aspx?error=" + Uri.EscapeDataString(ex.Message), false);
                    return;
                }

            }
        }
    }
}
