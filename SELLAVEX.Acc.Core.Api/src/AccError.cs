/*
 * One API error, whose code is "warning" or a status name, with its message.
 */
namespace SELLAVEX.Acc.Core.Api
{
    public class AccError
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
