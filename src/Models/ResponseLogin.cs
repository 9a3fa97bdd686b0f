/*
 * Login reply carrying the display name, access token and tenant id.
 */
namespace SendEmailDelay.Models
{
    public class ResponseLogin
    {
        
            public string displayName { get; set; }
            public string accessToken { get; set; }
            public string tenantId { get; set; }
       
    }
}
