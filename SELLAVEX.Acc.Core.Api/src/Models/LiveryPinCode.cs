/*
 * The pin check reply, holding a livery name and its pin.
 */
namespace SELLAVEX.Acc.Core.Api.Models
{
    public class LiveryPinCode
    {
        public string livery_name { get; set; }
        public string livery_pin { get; set; }
    }
}
