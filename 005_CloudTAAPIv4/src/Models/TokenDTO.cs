/*
 * Carries an access token string in a public field named accessToken.
 */
namespace CloudTAAPIv4.Models
{
    public class TokenDTO
    {
        public string accessToken;
    }
}
