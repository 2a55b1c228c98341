namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// A file attached to a request; Content holds the file bytes (Base64 in the JSON).
    /// </summary>
    public class FlowActionAttachmentViewModelsDTO
    {
        public int Id { get; set; }
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }
}
