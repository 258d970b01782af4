/*
 * Stand-in for the SOAP mail web service that PRINOVIOEmailService posts to. It reads the SendMail
 * envelope, builds a MailMessage and hands it to SmtpClient with a pickup directory, so each mail
 * becomes one .eml file in the folder set by PickupDirectory (default: mail). The mailServer field
 * is kept as the X-Mail-Server header. An envelope it can't read gets a SOAP fault with status 500.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RaldeZo.Stubs
{
    public static class MailService
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://tempuri.org/";
        private static readonly XNamespace Arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";

        public static void MapMailService(this WebApplication app)
        {
            string pickupDirectory = Path.GetFullPath(app.Configuration["PickupDirectory"] ?? "mail");
            app.MapPost("/PRINOVIOWebServices/PRINOVIOWebService.svc", async (HttpContext context) =>
            {
                XElement result;
                try
                {
                    XDocument envelope = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
                    XElement sendMail = envelope.Descendants(Service + "SendMail").Single();
                    Send(sendMail, pickupDirectory);
                    result = new XElement(Service + "SendMailResponse", new XElement(Service + "SendMailResult", "true"));
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                    result = new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", ex.Message));
                }
                XElement response = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", result));
                return Results.Text(response.ToString(), "text/xml");
            });
        }

        private static void Send(XElement sendMail, string pickupDirectory)
        {
            string Field(string name) => (string)sendMail.Element(Service + name) ?? string.Empty;

            using MailMessage message = new MailMessage
            {
                From = new MailAddress(Field("from")),
                Subject = Field("subject"),
                Body = Field("body"),
                IsBodyHtml = true
            };
            AddAddresses(message.To, Field("to"));
            AddAddresses(message.CC, Field("cc"));
            AddAddresses(message.Bcc, Field("bcc"));
            AddAddresses(message.ReplyToList, Field("replyTo"));
            string mailServer = Field("mailServer");
            if (mailServer.Length > 0)
            {
                message.Headers.Add("X-Mail-Server", mailServer);
            }

            var contents = sendMail.Element(Service + "attachments")?.Elements(Arrays + "base64Binary").Select(e => Convert.FromBase64String(e.Value)).ToList();
            var names = sendMail.Element(Service + "attachmentNames")?.Elements(Arrays + "string").Select(e => e.Value).ToList();
            for (int i = 0; contents != null && i < contents.Count; i++)
            {
                message.Attachments.Add(new Attachment(new MemoryStream(contents[i]), names?.ElementAtOrDefault(i)));
            }

            Directory.CreateDirectory(pickupDirectory);
            using SmtpClient smtp = new SmtpClient
            {
                DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory,
                PickupDirectoryLocation = pickupDirectory
            };
            smtp.Send(message);
        }

        private static void AddAddresses(MailAddressCollection collection, string addresses)
        {
            if (addresses.Length > 0)
            {
                collection.Add(addresses);
            }
        }
    }
}
