/*
 * An error body with message and trace text, named as the JSON keys.
 */
namespace SELLAVEX.Acc.Core.Api
{
    public class AccErrorTrace
    {
        public string message { get; set; }
        public string trace { get; set; }
    }
}
