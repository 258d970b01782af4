extern alias example;

using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace RaldeZo.Tests
{
    [Collection("stubs")]
    public class MailTests
    {
        private readonly StubServer stubs;

        public MailTests(StubServer stubs)
        {
            this.stubs = stubs;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task SendMailDeliversRecipientsAndAttachment(bool async)
        {
            string subject = "Invoice " + Guid.NewGuid();
            byte[] content = Encoding.ASCII.GetBytes("attached text");
            var message = new MailMessage("billing@example.com", "ann@example.com,bob@example.com", subject, "See the attachment.");
            message.Attachments.Add(new Attachment(new MemoryStream(content), "invoice.txt"));
            var service = new PRINOVIOEmailService { ServiceUrl = stubs.MailServiceUrl };

            bool sent = async ? await service.SendMailAsync(message) : service.SendMail(message);

            Assert.True(sent);
            string mail = stubs.MailWith(subject);
            Assert.Contains("From: billing@example.com", mail);
            Assert.Contains("To: ann@example.com, bob@example.com", mail);
            Assert.Contains("invoice.txt", mail);
            Assert.Contains(Convert.ToBase64String(content), mail);
        }

        [Fact]
        public void SendMailWithAttachmentsButNoNames()
        {
            string subject = "Scan " + Guid.NewGuid();
            var attachments = new System.Collections.Generic.List<byte[]> { Encoding.ASCII.GetBytes("scanned page") };
            var service = new PRINOVIOEmailService { ServiceUrl = stubs.MailServiceUrl };

            Assert.True(service.SendMail("scanner@example.com", "ann@example.com", null, null, subject, "Scanned.", attachments));
            Assert.Contains(Convert.ToBase64String(attachments[0]), stubs.MailWith(subject));
        }

        [Fact]
        public async Task ExampleAppMailsTheReportAndRedirects()
        {
            using var app = new WebApplicationFactory<example::Program>().WithWebHostBuilder(builder => builder.UseSetting("MailServiceUrl", stubs.MailServiceUrl));
            var client = app.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

            var response = await client.GetAsync("/fail");

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("/error.html", response.Headers.Location.OriginalString);
            string mail = stubs.MailWith("Subject: RaldeZo Example 1.0: The example endpoint failed.");
            Assert.Contains("To: errors@example.com", mail);
            // The body is quoted-printable: join soft line breaks and decode =XX.
            string body = mail.Substring(mail.IndexOf("\r\n\r\n")).Replace("=\r\n", "");
            body = Regex.Replace(body, "=([0-9A-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            Assert.Contains("System.InvalidOperationException : The example endpoint failed.", body);
            Assert.Contains("<td colspan=\"3\">/fail</td>", body);
            Assert.DoesNotMatch("{[A-Za-z_]+}", body);
        }
    }
}
