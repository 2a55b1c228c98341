/*
 * Agreement shapes: a view with policy id, name, HTML and accepted flag, and an update carrying
 * only the id and the flag.
 */
namespace CloudTAAPIv4.Models
{
    public class CurrentUserAgreementView
    {
        public int policyId { get; set; }
        public string name { get; set; }
        public string html { get; set; }
        public bool accepted { get; set; }
    }

    public class CurrentUserAgreementUpdate
    {
        public int policyId { get; set; }
        public bool accepted { get; set; }
    }
}
