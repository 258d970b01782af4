using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace RaldeZo.Tests
{
    [Collection("stubs")]
    public class ServerTests
    {
        private readonly StubServer stubs;

        public ServerTests(StubServer stubs)
        {
            this.stubs = stubs;
        }

        [Fact]
        public void GetReportBinaryReturnsTheFilledReport()
        {
            var parameters = new[] { new ReportParameter("Customer", "A&B=C #1"), new ReportParameter("StartDate", new DateTime(2026, 1, 2)) };

            byte[] data = ReportingHelper.GetReportBinary(out string errorMsg, stubs.HostAndPort, "Sales", ReportFormat.CSV, parameters);

            Assert.Null(errorMsg);
            Assert.Equal("Sales report\nCustomer: A&B=C #1\nFrom: 1/2/2026 0:00:00\nFormat: csv\n", Encoding.UTF8.GetString(data));
        }

        [Fact]
        public void GetReportBinaryGivesTheErrorPageMessage()
        {
            byte[] data = ReportingHelper.GetReportBinary(out string errorMsg, stubs.HostAndPort, "Missing", ReportFormat.PDF, new ReportParameter[0]);

            Assert.Null(data);
            Assert.Equal("The item '/Missing' cannot be found.", errorMsg);
        }

        [Fact]
        public void CreateNewRequestIsRecordedBySrm()
        {
            string message = "Printer on fire " + Guid.NewGuid();

            bool created = new SRMHelper().CreateNewRequest(7, 3, new Exception(message), stubs.HostAndPort, "user", "secret", "ann");

            Assert.True(created);
            string line = Array.Find(File.ReadAllLines(stubs.SrmLog), l => l.Contains(message));
            Assert.Matches("^\\d{10}\tann\t7\t3\t" + message + "$", line);
        }

        [Fact]
        public void CreateNewRequestFailsWithoutServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Assert.False(new SRMHelper().CreateNewRequest(7, 3, new Exception("lost"), "127.0.0.1:" + port, "user", "secret"));
        }
    }
}
