/*
 * Pairs one gpg output message with its severity, for use in result logs.
 */
namespace RaldeZo
{
    public class GPGLog
    {
        public GPGLog(GPGOutputLogType type, string message)
        {
            Type = type;
            Message = message;
        }
        public GPGOutputLogType Type { get; set; }
        public string Message { get; set; }
    }
}
