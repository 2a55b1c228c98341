// Stand-in for Plugin.Clipboard (package Xam.Plugins.Clipboard, not served here): the clipboard is a
// string the device stand-in can read back.
using System;
using System.Threading.Tasks;

namespace Plugin.Clipboard.Abstractions
{
    public interface IClipboard
    {
        void SetText(string text);
        Task<string> GetTextAsync();
    }
}

namespace Plugin.Clipboard
{
    public static class CrossClipboard
    {
        static readonly Lazy<Abstractions.IClipboard> implementation = new Lazy<Abstractions.IClipboard>(() => new ClipboardImplementation());

        public static Abstractions.IClipboard Current => implementation.Value;
    }

    public class ClipboardImplementation : Abstractions.IClipboard
    {
        string text;

        public void SetText(string text) => this.text = text;

        public Task<string> GetTextAsync() => Task.FromResult(text);
    }
}
