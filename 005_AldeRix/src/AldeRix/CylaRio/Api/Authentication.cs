/*
 * Holds an authenticationkey and a secretkey as two plain string properties.
 */
namespace AldeRix.CylaRio.Api
{
    public class Authentication
    {
        public string authenticationkey { get; set; }
        public string secretkey { get; set; }
    }
}
