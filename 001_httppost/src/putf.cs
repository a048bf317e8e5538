/*
 * Posts a local file to a URL and returns the server's response decoded as UTF-8 text.
 */
using System;
using System.Text;
using System.Net;


namespace httppost
{
    public class putf
    {
         /// <summary>
         /// Holds the latest response and is reset at the start of each call.
         /// </summary>
         private string vret = "";
       //----------------------------------vars
        public string hputfile(string indirizzo, string nfile)
        {
            vret = "";
            byte[] byRemoteInfo;
            using (WebClient o = new WebClient())
            {
                o.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                byRemoteInfo = o.UploadFile(indirizzo, "POST", nfile);
            }
            // Decodes the whole response body as UTF-8.
            vret = Encoding.UTF8.GetString(byRemoteInfo, 0, byRemoteInfo.Length);
            return vret;
        }
     }
}
