/*
 * Login request holding the username, password and tenant id as plain strings.
 */
namespace SendEmailDelay.Models
{
    public class RequestLogin
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string TenantId { get; set; }
    }
}
