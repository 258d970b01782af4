/*
 * Sends mail by turning the fields of a message into a SOAP envelope and posting it to the web
 * service endpoint in ServiceUrl. Both MailMessage overloads flatten the message and pass it to the
 * matching string-based overload. That overload fills a SendMailRequestModel, renders it with
 * ToSoapXml and posts it through HttpHelper. The sync and async paths build identical requests, so
 * a change to the header or model must be made in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Net.Mail;

namespace RaldeZo
{
    public class PRINOVIOEmailService
    {
        /// <summary>
        /// Address of the mail web service that both SendMail and SendMailAsync post to.
        /// </summary>
        public string ServiceUrl { get; set; } = "https://mail.services.example/PRINOVIOWebServices/PRINOVIOWebService.svc";

        /// <summary>
        /// Recipient collections are joined with commas, so two To addresses become one string and
        /// an empty CC becomes an empty string. Each attachment stream is read fully into bytes,
        /// and names are collected in the same order, so index i of both lists describes one
        /// attachment.
        /// </summary>
        public bool SendMail(MailMessage message, string mailServer = null) => SendMail(message.From.ToString(), string.Join(",", message.To), string.Join(",", message.CC), string.Join(",", message.Bcc), message.Subject, message.Body, message.Attachments.Select(s => IOHelper.ReadToEnd(s.ContentStream)).ToList(), message.Attachments.Select(s => s.Name).ToList(), mailServer, string.Join(",", message.ReplyToList));
        /// <summary>
        /// Flattens the message exactly as the synchronous overload does, and reads the attachment
        /// streams before the send starts.
        /// </summary>
        public Task<bool> SendMailAsync(MailMessage message, string mailServer = null) => SendMailAsync(message.From.ToString(), string.Join(",", message.To), string.Join(",", message.CC), string.Join(",", message.Bcc), message.Subject, message.Body, message.Attachments.Select(s => IOHelper.ReadToEnd(s.ContentStream)).ToList(), message.Attachments.Select(s => s.Name).ToList(), mailServer, string.Join(",", message.ReplyToList));

        /// <summary>
        /// Returns true when HttpHelper yields a non-null response string; the response content
        /// itself is not inspected.
        /// </summary>
        public async Task<bool> SendMailAsync(string from, string to, string cc, string bcc, string subject, string body, List<byte[]> attachments = null, List<string> attachmentNames = null, string mailServer = null, string replyTo = null)
        {
            SendMailRequestModel model = new SendMailRequestModel
            {
                To = to,
                CC = cc,
                BCC = bcc,
                From = from,
                Subject = subject,
                Attachments = attachments,
                AttachmentNames = attachmentNames,
                Body = body,
                MailServer = mailServer,
                ReplyTo = replyTo
            };

            // The request carries an XML body typed text/xml and a SoapAction header that names
            // the operation, so the header must change along with the operation element in the
            // envelope.
            StringContent content = new StringContent(model.ToSoapXml(), Encoding.UTF8, "text/xml");
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, ServiceUrl);
            req.Headers.Add("SoapAction", "http://tempuri.org/ITKSWebService/SendMail");
            req.Content = content;

            string res = await HttpHelper.ExecuteAsync<string>(req);

            return res != null;
        }

        /// <summary>
        /// Blocking counterpart of SendMailAsync, with the same request and the same non-null
        /// success rule.
        /// </summary>
        public bool SendMail(string from, string to, string cc, string bcc, string subject, string body, List<byte[]> attachments = null, List<string> attachmentNames = null, string mailServer = null, string replyTo = null)
        {
            SendMailRequestModel model = new SendMailRequestModel
            {
                To = to,
                CC = cc,
                BCC = bcc,
                From = from,
                Subject = subject,
                Attachments = attachments,
                AttachmentNames = attachmentNames,
                Body = body,
                MailServer = mailServer,
                ReplyTo = replyTo
            };

            StringContent content = new StringContent(model.ToSoapXml(), Encoding.UTF8, "text/xml");
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, ServiceUrl);
            req.Headers.Add("SoapAction", "http://tempuri.org/ITKSWebService/SendMail");
            req.Content = content;

            string res = HttpHelper.Execute<string>(req);

            return res != null;
        }

        /// <summary>
        /// Holds the mail fields for one request; ToSoapXml fills a fixed template by placeholder
        /// substitution.
        /// </summary>
        public class SendMailRequestModel
        {
            public string From { get; set; }
            public string To { get; set; }
            public string CC { get; set; }
            public string BCC { get; set; }
            public string ReplyTo { get; set; }
            public string Subject { get; set; }
            public string Body { get; set; }
            public List<byte[]> Attachments { get; set; }
            public List<string> AttachmentNames { get; set; }
            public string MailServer { get; set; }
            public string ToSoapXml()
            {
                string result = @"<s:Envelope xmlns:s=""http://schemas.xmlsoap.org/soap/envelope/"">
	<s:Body>
		<SendMail xmlns=""http://tempuri.org/"">
	<from>@[from]</from>
	<to>@[to]</to>
	<cc>@[cc]</cc>
	<bcc>@[bcc]</bcc>
	<subject>@[subject]</subject>
	<body>@[body]</body>
	<attachments xmlns:d4p1=""http://schemas.microsoft.com/2003/10/Serialization/Arrays"" xmlns:i=""http://www.w3.org/2001/XMLSchema-instance"">
		@[attachments]
	</attachments>
	<attachmentNames xmlns:d4p1=""http://schemas.microsoft.com/2003/10/Serialization/Arrays"" xmlns:i=""http://www.w3.org/2001/XMLSchema-instance"">
		@[attachmentNames]
	</attachmentNames>
	<mailServer>@[mailServer]</mailServer>
	<replyTo>@[replyTo]</replyTo>
		</SendMail>
	</s:Body>
</s:Envelope>";
                // Each text field is HTML-encoded, so characters such as & and < become entities
                // and cannot break the XML. A null field encodes to null, which Replace treats as
                // empty, so it leaves an empty element.
                result = result
                   .Replace("@[from]", System.Web.HttpUtility.HtmlEncode(From))
                   .Replace("@[to]", System.Web.HttpUtility.HtmlEncode(To))
                   .Replace("@[cc]", System.Web.HttpUtility.HtmlEncode(CC))
                   .Replace("@[bcc]", System.Web.HttpUtility.HtmlEncode(BCC))
                   .Replace("@[subject]", System.Web.HttpUtility.HtmlEncode(Subject))
                   .Replace("@[body]", System.Web.HttpUtility.HtmlEncode(Body))
                   .Replace("@[mailServer]", System.Web.HttpUtility.HtmlEncode(MailServer))
                   .Replace("@[replyTo]", System.Web.HttpUtility.HtmlEncode(ReplyTo));

                // Names are written only when at least one attachment exists. With a null or empty
                // Attachments list, both array elements stay empty whatever AttachmentNames holds.
                if (Attachments?.Any() == true)
                {
                    // Each byte array becomes one base64Binary item, one per line. For example, a
                    // 3-byte attachment becomes a 4-character base64 string.
                    result = result.Replace("@[attachments]", string.Join("\n",
                        Attachments
                        .ConvertAll<string>(Convert.ToBase64String)
                        .Select(s => string.Concat("<d4p1:base64Binary>", s, "</d4p1:base64Binary>"))));

                    // Names keep the order of the attachments, so the service can pair them by
                    // position; without names the list stays empty.
                    result = result.Replace("@[attachmentNames]", string.Join("\n",
                        (AttachmentNames ?? new List<string>()).Select(s => string.Concat("<d4p1:string>", System.Web.HttpUtility.HtmlEncode(s), "</d4p1:string>"))));
                }
                else
                {
                    // The placeholders are still removed here, so no literal @[...] markers are
                    // sent.
                    result = result.Replace("@[attachments]", "");
                    result = result.Replace("@[attachmentNames]", "");
                }
                return result;
            }
        }
    }
}
