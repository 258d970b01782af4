using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace RaldeZo
{
    public class SRMHelper
    {
        public bool CreateNewRequest(int applicationId,int topicId, Exception ex,string serverAddress,string userCredential, string passwordCredential, string createdBy = null)
        {
            try
            {
                CryptographyHelper crypt = new CryptographyHelper();
                string today = DateTime.Now.ToString("ddMMyyyyHH");
                string cryptKey = crypt.GenerateMD5(crypt.GenerateMD5(ex.Message + today));

                string req = "";
                var detail = HttpUtility.UrlEncode(ex.Message);
                createdBy = string.IsNullOrEmpty(createdBy) ? "srmreporter" : createdBy;

                req += "username=" + HttpUtility.UrlEncode(createdBy);
                req += "&applicationId=" + applicationId.ToString();
                req += "&detail=" + detail;
                req += "&cipherText=" + cryptKey;
                req += "&dateTime=" + today;
                req += "&topicId=" + topicId.ToString();

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("http://" + serverAddress + "/api/SRM/PostCreateNewRequest?" + req);

                httpWebRequest.Credentials = new NetworkCredential(userCredential, passwordCredential);

                httpWebRequest.Method = "POST";

                // Create POST data and convert it to a byte array.
                string postData = "";
                byte[] byteArry = Encoding.UTF8.GetBytes(postData);

                // Set the ContentType property of the WebRequest.
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                // Set the ContentLength property of the WebRequest.
                httpWebRequest.ContentLength = byteArry.Length;

                // Get the request stream.
                Stream dataStream = httpWebRequest.GetRequestStream();

                // Write the data to the request stream.
                dataStream.Write(byteArry, 0, byteArry.Length);

                // Close the Stream object.
                dataStream.Close();

                // Get the response.
                using WebResponse response = httpWebRequest.GetResponse();

                // Display the status.
                Console.WriteLine(((HttpWebResponse)response).StatusDescription);

                // Get the stream containing content returned by the server.
                dataStream = response.GetResponseStream();

                // Open the stream using a StreamReader for easy access.
                StreamReader reader = new StreamReader(dataStream);

                // Read the content.
                string responseFromServer = reader.ReadToEnd();

                // Display the content.
                Console.WriteLine(responseFromServer);

                // Clean up the streams.
                reader.Close();
                dataStream.Close();

                return true;
            }
            catch (Exception)
            {
                return false; 
            }
        }
    }
}
