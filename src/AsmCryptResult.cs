/*
 * Outcome of a gpg run: a success flag and the parsed log entries.
 */
using System.Collections.Generic;

namespace RaldeZo
{
    public class AsmCryptResult
    {
        public bool IsSuccess { get; set; }
        public List<GPGLog> Logs { get; set; }

    }
}
