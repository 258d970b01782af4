/*
 * Encrypts and decrypts files through external command-line tools and turns gpg's error-stream
 * text into tagged log entries. The gpg methods start gpg.exe with redirected streams, write the
 * passphrase to its standard input, read both output streams while waiting for it to exit, and
 * pass the whole stderr text to a parser. The parser sorts each line into Information, Warning or
 * Critical and sets IsSuccess. The pgp methods work on a cmd.exe process from pgpInitial: they
 * type commands into its window one character per message through SendMessage, then close it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RaldeZo
{
    /// <summary>
    /// Severity of a parsed line; only Critical entries can mark a result as failed.
    /// </summary>
    public enum GPGOutputLogType { Information, Warning, Critical };

    public class AsymmetricCryptographyManager
    {

        /// <summary>
        /// Win32 import, so the pgp methods that type through it work only on Windows.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int uMsg, int wParam, string lParam);

        /// <summary>
        /// Runs gpg.exe to decrypt inputFilePath into outputFilePath; the result comes only from
        /// gpg's stderr text, or from the exception message when gpg.exe cannot be started.
        /// </summary>
        public AsmCryptResult gpgDecryptFile(string inputFilePath, string outputFilePath, string keyPassPhrase)
        {
            // Prepare Process
            ProcessStartInfo cmdsi = new ProcessStartInfo("gpg.exe");
            cmdsi.CreateNoWindow = true;
            cmdsi.UseShellExecute = false;
            cmdsi.RedirectStandardInput = true;
            cmdsi.RedirectStandardOutput = true;
            cmdsi.RedirectStandardError = true;
            cmdsi.WorkingDirectory = Path.GetDirectoryName(inputFilePath); // GPG runs in the folder of the input file.
            // Quotes are stripped from both paths and null becomes empty, so each value stays in
            // one quoted argument; --passphrase-fd 0 makes gpg read the passphrase from standard
            // input, and --yes lets it overwrite outputFilePath.
            cmdsi.Arguments = "--passphrase-fd 0 --batch --verbose --yes --output \"" + (outputFilePath ?? string.Empty).Replace("\"", "") + "\" --decrypt \"" + (inputFilePath ?? string.Empty).Replace("\"", "") + "\"";
            Process cmd;
            try
            {
                cmd = Process.Start(cmdsi);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // A start failure, for example gpg.exe not being found, is parsed like gpg output;
                // if it yields a single entry, the result counts as a failure.
                return getDecryptResult(ex.Message);
            }
            // Set error and output "Get" method.
            StringBuilder output = new StringBuilder();
            cmd.OutputDataReceived += (outsender, outevent) =>
            {
                if (outevent.Data != null)
                {
                    output.AppendLine(outevent.Data);
                }
            };
            // Execute command, the passphrase goes through standard input.
            cmd.StandardInput.WriteLine(keyPassPhrase);
            // The passphrase goes in as one line, is flushed, and the stream is closed, so gpg
            // reaches end of input before the wait.
            cmd.StandardInput.Flush();
            cmd.StandardInput.Close();
            // Both streams are read while gpg runs, so a full pipe cannot block it.
            Task<string> outputText = cmd.StandardOutput.ReadToEndAsync();
            Task<string> errorText = cmd.StandardError.ReadToEndAsync();
            cmd.WaitForExit();
            // results
            output = new StringBuilder(outputText.Result);
            StringBuilder error = new StringBuilder(errorText.Result);
            cmd.Close();
            // get and return results
            return getDecryptResult(error.ToString());

        }
        private AsmCryptResult getDecryptResult(string result)
        {

            List<GPGLog> logList = new List<GPGLog>();
            // Lines after the first start with \r\ngpg:, so this turns each break into a comma and
            // drops the prefix, leaving a leading space; the first line keeps its gpg: prefix.
            result = result.Replace("\r\ngpg:", ",");
            result = result.Replace("\r\n", "");
            // Commas inside messages also split. Example: 'gpg: a\r\ngpg: decryption failed: Bad
            // key\r\n' becomes ['gpg: a', ' decryption failed: Bad key'].
            string[] errorSentenceArray = result.Split(',');
            // Tests run in order, so a line with both WARNING: and failed: is a Warning. Those two
            // kinds keep only the text between the first and second colon, so ' decryption failed:
            // Bad key' is stored as Critical ' Bad key'. Empty pieces are skipped.
            foreach (var sentence in errorSentenceArray)
            {
                // The leading space matches only lines after the first, so a NOTE on the first
                // line keeps its gpg: prefix and is stored whole as Information.
                if (sentence.Length >= 6 && sentence.Substring(0, 6) == " NOTE:")
                {
                    // Information like : The file check sum error?
                    logList.Add(new GPGLog(GPGOutputLogType.Information, sentence.Substring(6, sentence.Length - 6)));
                }
                else if (sentence.Contains(" Can't check signature:"))
                {
                    // Warning : Can't check signature ... .
                    logList.Add(new GPGLog(GPGOutputLogType.Warning, sentence));
                }
                else if (sentence.Contains("WARNING:"))
                {
                    // Warning : Include WARNING key word.
                    logList.Add(new GPGLog(GPGOutputLogType.Warning, sentence.Split(':')[1]));
                }
                else if (sentence.Contains("failed:"))
                {
                    // Critical : Bad password / Unable to decrypt ... etc.
                    logList.Add(new GPGLog(GPGOutputLogType.Critical, sentence.Split(':')[1]));
                }
                else if (sentence != "")
                {
                    // Information : Useless data like broken link of GPG directory eg. libreadline-5, etc.
                    logList.Add(new GPGLog(GPGOutputLogType.Information, sentence));
                }
            }
            // Summary
            bool bIsSuccess = true;
            // Failure when any entry is Critical or exactly one entry was parsed; empty stderr
            // gives no entries and counts as success.
            if (logList.Count(a => a.Type == GPGOutputLogType.Critical) != 0 || logList.Count == 1)
            {
                bIsSuccess = false;
            }
            AsmCryptResult returnValue = new AsmCryptResult();
            returnValue.IsSuccess = bIsSuccess;
            returnValue.Logs = logList;

            return returnValue;
        }

        /// <summary>
        /// Encrypts inputFilePath for the key named by userId, passed as --recipient after its
        /// quotes are removed; launch, passphrase and stderr handling match gpgDecryptFile.
        /// </summary>
        public AsmCryptResult gpgEncryptFile(string inputFilePath, string outputFilePath, string keyPassPhrase, string userId)
        {
            // Prepare Process
            ProcessStartInfo cmdsi = new ProcessStartInfo("gpg.exe");
            cmdsi.CreateNoWindow = true;
            cmdsi.UseShellExecute = false;
            cmdsi.RedirectStandardInput = true;
            cmdsi.RedirectStandardOutput = true;
            cmdsi.RedirectStandardError = true;
            cmdsi.WorkingDirectory = Path.GetDirectoryName(inputFilePath); // GPG runs in the folder of the input file.
            cmdsi.Arguments = "--passphrase-fd 0 --batch --verbose --yes --recipient \"" + (userId ?? string.Empty).Replace("\"", "") + "\" --output \"" + (outputFilePath ?? string.Empty).Replace("\"", "") + "\" --encrypt \"" + (inputFilePath ?? string.Empty).Replace("\"", "") + "\"";
            Process cmd;
            try
            {
                cmd = Process.Start(cmdsi);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                return getEncryptResult(ex.Message);
            }
            // Set error and output "Get" method.
            StringBuilder output = new StringBuilder();
            cmd.OutputDataReceived += (outsender, outevent) =>
            {
                if (outevent.Data != null)
                {
                    output.AppendLine(outevent.Data);
                }
            };
            // Execute command, the passphrase goes through standard input.
            cmd.StandardInput.WriteLine(keyPassPhrase);
            cmd.StandardInput.Flush();
            cmd.StandardInput.Close();
            Task<string> outputText = cmd.StandardOutput.ReadToEndAsync();
            Task<string> errorText = cmd.StandardError.ReadToEndAsync();
            cmd.WaitForExit();
            // results
            output = new StringBuilder(outputText.Result);
            StringBuilder error = new StringBuilder(errorText.Result);
            cmd.Close();
            // get and return results
            return getEncryptResult(error.ToString());
        }

        /// <summary>
        /// Same splitting, classification and success rule as getDecryptResult.
        /// </summary>
        private AsmCryptResult getEncryptResult(string result)
        {
            List<GPGLog> logList = new List<GPGLog>();
            result = result.Replace("\r\ngpg:", ",");
            result = result.Replace("\r\n", "");
            string[] errorSentenceArray = result.Split(',');

            foreach (var sentence in errorSentenceArray)
            {
                if (sentence.Length >= 6 && sentence.Substring(0, 6) == " NOTE:")
                {
                    // Information like : The file check sum error?
                    logList.Add(new GPGLog(GPGOutputLogType.Information, sentence.Substring(6, sentence.Length - 6)));
                }
                else if (sentence.Contains(" Can't check signature:"))
                {
                    // Warning : Can't check signature ... .
                    logList.Add(new GPGLog(GPGOutputLogType.Warning, sentence));
                }
                else if (sentence.Contains("WARNING:"))
                {
                    // Warning : Include WARNING key word.
                    logList.Add(new GPGLog(GPGOutputLogType.Warning, sentence.Split(':')[1]));
                }
                else if (sentence.Contains("failed:"))
                {
                    // Critical : Bad password / Unable to decrypt ... etc.
                    logList.Add(new GPGLog(GPGOutputLogType.Critical, sentence.Split(':')[1]));
                }
                else if (sentence != "")
                {
                    // Information : Useless data like broken link of GPG directory eg. libreadline-5, etc.
                    logList.Add(new GPGLog(GPGOutputLogType.Information, sentence));
                }
            }
            // Summary
            bool bIsSuccess = true;
            if (logList.Count(a => a.Type == GPGOutputLogType.Critical) != 0 || logList.Count == 1)
            {
                bIsSuccess = false;
            }
            AsmCryptResult returnValue = new AsmCryptResult();
            returnValue.IsSuccess = bIsSuccess;
            returnValue.Logs = logList;

            return returnValue;
        }
        /// <summary>
        /// Sends each character of text to handle as one message, then a final message with code
        /// 13; SendMessage waits for the window to handle each message before it returns.
        /// </summary>
        private void transferText(string text, IntPtr handle)
        {
            char[] textChar = text.ToCharArray();
            // Write transfer character.
            foreach (var textCharItem in textChar)
            {
                SendMessage(handle, 0x0102, textCharItem, "0");
            }
            SendMessage(handle, 0x0102, 13, "0");
        }

        /// <summary>
        /// Starts cmd.exe minimized in the fixed PGPcmdln folder and returns it for one call to
        /// pgpEncryptFile or pgpDecryptFile; those methods close it, so each operation needs a new
        /// process from here.
        /// </summary>
        public Process pgpInitial()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.CreateNoWindow = true;
            startInfo.WorkingDirectory = @"C:\Program Files (x86)\Network Associates\PGPcmdln";
            startInfo.FileName = "cmd.exe";
            startInfo.WindowStyle = ProcessWindowStyle.Minimized;
            Process runProc = Process.Start(startInfo);
            return runProc;
        }

        /// <summary>
        /// Deletes any existing inputFilePath plus .pgp, then types into runProc's window the pgp
        /// -e command with the quoted path and receiver, a y answer, random letters and exit. When
        /// inputFilePath is missing, nothing is typed and runProc is not closed.
        /// </summary>
        public void pgpEncryptFile(string inputFilePath, string receiverName, Process runProc)
        {
            List<GPGLog> logList = new List<GPGLog>();
            logList.Add(new GPGLog(GPGOutputLogType.Information, "If checkOutput is set to false. This is useless log."));
            if (File.Exists(inputFilePath))
            {
                if (File.Exists(inputFilePath + ".pgp"))
                {
                    File.Delete(inputFilePath + ".pgp");
                }
                Thread.Sleep(50);
                transferText("pgp -e \"" + inputFilePath + "\" \"" + (receiverName ?? string.Empty).Replace("\"", "") + "\"", runProc.MainWindowHandle);
                Thread.Sleep(50);
                transferText("y", runProc.MainWindowHandle);
                // wait random alphabet
                RandomNumberGenerator random = RandomNumberGenerator.Create();
                byte[] randomByte = new byte[1];
                // i also increases at the end of the body, so the loop runs 25 times with i = 1,
                // 3, …, 49.
                for (int i = 1; i <= 50; i++)
                {
                    random.GetBytes(randomByte);
                    int randAlphabetNumber = randomByte[0] % 26; // Creates a number between 0 and 25
                    char randAlphabet = (char)('a' + randAlphabetNumber);
                    var randAlphabetString = randAlphabet.ToString();
                    transferText(randAlphabetString, runProc.MainWindowHandle);
                    Thread.Sleep(15);
                    i++;
                }
                Thread.Sleep(50);
                transferText("exit", runProc.MainWindowHandle);
                // Close releases the Process object; it does not end the process itself.
                runProc.Close();
                Thread.Sleep(50);
            }
            else
            {
                logList.Add(new GPGLog(GPGOutputLogType.Critical, "Input file path not found."));
            }

        }

        /// <summary>
        /// Deletes the decrypted target name if present, then types into runProc's window pgp.exe
        /// with the quoted input path, as the next line passphase, and exit before Close.
        /// </summary>
        public void pgpDecryptFile(string inputFilePath, string passphase, Process runProc)
        {
            List<GPGLog> logList = new List<GPGLog>();
            logList.Add(new GPGLog(GPGOutputLogType.Information, "If checkOutput is set to false. This is useless log."));
            if (File.Exists(inputFilePath))
            {
                // Only a final .pgp is removed, so data.pgp becomes data and a.pgp/b.pgp becomes
                // a.pgp/b; an input without it has no target to delete.
                if (inputFilePath.EndsWith(".pgp") && File.Exists(inputFilePath.Remove(inputFilePath.Length - 4)))
                {
                    File.Delete(inputFilePath.Remove(inputFilePath.Length - 4));
                }
                Thread.Sleep(50);
                transferText("pgp.exe \"" + inputFilePath + "\"", runProc.MainWindowHandle);
                Thread.Sleep(50);
                transferText(passphase, runProc.MainWindowHandle);
                Thread.Sleep(50);
                transferText("exit", runProc.MainWindowHandle);
                runProc.Close();
                Thread.Sleep(50);
            }
            else
            {
                logList.Add(new GPGLog(GPGOutputLogType.Critical, "Input file path not found."));
            }

        }



    }
}
