using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Resources.Language
{
    /// <summary>
    /// XAML markup extension ({lEx:Translate key}) that looks the key up in LocaleResource in the
    /// current UI language; an unknown key shows the key itself. LocalizedStrings and
    /// LocalizedStringsMessages give the button words and messages of the time entry page.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";
            return LocaleResource.ResourceManager.GetString(Text, LocaleResource.Culture) ?? Text;
        }

        public static class LocalizedStrings
        {
            public static string BtnAuto => LocaleResource.BtnAuto;
            public static string BtnCancel => LocaleResource.BtnCancel;
            public static string BtnOk => LocaleResource.BtnOk;
            public static string BtnSetTime => LocaleResource.BtnSetTime;
            public static string Calendar_DateMenuLabel => LocaleResource.Calendar_DateMenuLabel;
            public static string LeaveDay => LocaleResource.LeaveDay;
            public static string LeaveHour => LocaleResource.LeaveHour;
            public static string No => LocaleResource.No;
            public static string Yes => LocaleResource.Yes;
        }

        public static class LocalizedStringsMessages
        {
            public static string MessageConfrimTimeEntryIn => LocaleResource.MessageConfrimTimeEntryIn;
            public static string MessageConfrimTimeEntryOut => LocaleResource.MessageConfrimTimeEntryOut;
            public static string MsgDateToday => LocaleResource.MsgDateToday;
            public static string MsgDisTimeRound => LocaleResource.MsgDisTimeRound;
            public static string MsgFail => LocaleResource.MsgFail;
            public static string MsgText => LocaleResource.MsgText;
            public static string MsgWorifyServerNoApget => LocaleResource.MsgWorifyServerNoApget;
        }
    }
}
