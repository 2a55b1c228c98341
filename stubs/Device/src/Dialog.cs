// Part of the device stand-in: the dialogs the phone shows over the page. Page.DisplayAlert,
// DisplayActionSheet and DisplayPromptAsync reach the platform through MessagingCenter
// (Page.AlertSignalName, ActionSheetSignalName, PromptSignalName); the phone keeps them here until
// the user answers, and the answer completes the page's task.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
    public sealed class Dialog
    {
        Dialog(string kind, string title, string message)
        {
            Kind = kind;
            Title = title;
            Message = message;
        }

        /// <summary>"alert", "action sheet" or "prompt".</summary>
        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }

        /// <summary>The buttons in the order shown, each with what choosing it does.</summary>
        public IList<KeyValuePair<string, Action>> Buttons { get; } = new List<KeyValuePair<string, Action>>();

        /// <summary>A prompt's text field.</summary>
        public bool HasInput { get; private set; }
        public string Placeholder { get; private set; }
        public string Input { get; set; }

        /// <summary>What the back button (or tapping outside) does.</summary>
        internal Action Dismiss { get; private set; }

        internal static Dialog From(AlertArguments args)
        {
            var dialog = new Dialog("alert", args.Title, args.Message);
            if (args.Accept != null)
                dialog.Buttons.Add(new KeyValuePair<string, Action>(args.Accept, () => args.SetResult(true)));
            dialog.Buttons.Add(new KeyValuePair<string, Action>(args.Cancel, () => args.SetResult(false)));
            dialog.Dismiss = () => args.SetResult(false);
            return dialog;
        }

        internal static Dialog From(ActionSheetArguments args)
        {
            var dialog = new Dialog("action sheet", args.Title, null);
            foreach (var button in args.Buttons ?? Enumerable.Empty<string>())
            {
                var text = button;
                dialog.Buttons.Add(new KeyValuePair<string, Action>(text, () => args.SetResult(text)));
            }
            if (args.Destruction != null)
                dialog.Buttons.Add(new KeyValuePair<string, Action>(args.Destruction, () => args.SetResult(args.Destruction)));
            if (args.Cancel != null)
                dialog.Buttons.Add(new KeyValuePair<string, Action>(args.Cancel, () => args.SetResult(args.Cancel)));
            dialog.Dismiss = () => args.SetResult(args.Cancel);
            return dialog;
        }

        internal static Dialog From(PromptArguments args)
        {
            var dialog = new Dialog("prompt", args.Title, args.Message)
            {
                HasInput = true,
                Placeholder = args.Placeholder,
                Input = args.InitialValue ?? "",
            };
            dialog.Buttons.Add(new KeyValuePair<string, Action>(args.Accept, () => args.SetResult(dialog.Input)));
            dialog.Buttons.Add(new KeyValuePair<string, Action>(args.Cancel, () => args.SetResult(null)));
            dialog.Dismiss = () => args.SetResult(null);
            return dialog;
        }
    }
}
