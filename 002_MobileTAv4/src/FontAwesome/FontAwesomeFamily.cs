namespace FontAwesome
{
    /// <summary>
    /// Font family names of the icon fonts that the glyphs in FontAwesomeSolidIcon are drawn with
    /// (an Android asset file and the family inside it). When the file is not in the app the
    /// platform falls back to its default font.
    /// </summary>
    public static class FontAwesomeFamily
    {
        public const string Solid = "fa-solid-900.ttf#Font Awesome 5 Free Solid";
        public const string Regular = "fa-regular-400.ttf#Font Awesome 5 Free Regular";
    }
}
