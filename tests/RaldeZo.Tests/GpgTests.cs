using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace RaldeZo.Tests
{
    /// <summary>
    /// A temporary GNUPGHOME with a generated key, no passphrase cache, and stubs/ first on PATH so
    /// that gpg.exe is the stand-in; the agent is stopped at the end.
    /// </summary>
    public sealed class GpgHome : IDisposable
    {
        public const string UserId = "raldezo-test@example.com";
        public const string Passphrase = "correct horse";
        public string Folder { get; } = Directory.CreateTempSubdirectory("gpg").FullName;

        public GpgHome()
        {
            File.WriteAllText(Path.Combine(Folder, "gpg-agent.conf"), "default-cache-ttl 0\nmax-cache-ttl 0\n");
            Environment.SetEnvironmentVariable("GNUPGHOME", Folder);
            string stubsFolder = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubsFolder, "stubs")))
            {
                stubsFolder = Path.GetDirectoryName(stubsFolder);
            }
            Environment.SetEnvironmentVariable("PATH", Path.Combine(stubsFolder, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Run("gpg", "--batch --pinentry-mode loopback --passphrase \"" + Passphrase + "\" --quick-gen-key " + UserId + " futuredefault default never");
        }

        private static void Run(string program, string arguments)
        {
            using Process process = Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardError = true });
            process.StandardError.ReadToEnd();
            process.WaitForExit();
        }

        public void Dispose()
        {
            Run("gpgconf", "--kill gpg-agent");
            Directory.Delete(Folder, true);
        }
    }

    public class GpgTests : IClassFixture<GpgHome>
    {
        private readonly GpgHome home;
        private readonly AsymmetricCryptographyManager manager = new AsymmetricCryptographyManager();

        public GpgTests(GpgHome home)
        {
            this.home = home;
        }

        private string Encrypt(string name)
        {
            string plain = Path.Combine(home.Folder, name + ".txt");
            File.WriteAllText(plain, "สวัสดี secret text");
            AsmCryptResult result = manager.gpgEncryptFile(plain, plain + ".gpg", "", GpgHome.UserId);
            Assert.True(result.IsSuccess);
            return plain + ".gpg";
        }

        [Fact]
        public void EncryptThenDecryptGivesTheTextBack()
        {
            string encrypted = Encrypt("round");
            string output = Path.Combine(home.Folder, "round.out");

            AsmCryptResult result = manager.gpgDecryptFile(encrypted, output, GpgHome.Passphrase);

            Assert.True(result.IsSuccess);
            Assert.Equal("สวัสดี secret text", File.ReadAllText(output));
        }

        [Fact]
        public void DecryptWithWrongPassphraseFails()
        {
            string encrypted = Encrypt("wrong");

            AsmCryptResult result = manager.gpgDecryptFile(encrypted, Path.Combine(home.Folder, "wrong.out"), "not the passphrase");

            Assert.False(result.IsSuccess);
            Assert.Contains(result.Logs, log => log.Type == GPGOutputLogType.Critical);
        }
    }
}
