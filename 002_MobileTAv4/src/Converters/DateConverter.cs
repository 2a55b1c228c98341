namespace MobileTAv4.Converters
{
    /// <summary>
    /// Shows a date as dd/MM/yyyy; null shows as an empty text.
    /// </summary>
    public class DateConverter : DateTimeConverter
    {
        protected override string Format => "dd/MM/yyyy";
    }
}
