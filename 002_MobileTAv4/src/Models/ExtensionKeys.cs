/*
 * Holds an Azure API key, which starts as an empty string, not null.
 */
namespace MobileTAv4.Models
{
    public class ExtensionKeys
    {
        public string AzureApiKey { get; set; } = string.Empty;

    }
}
