// Stand-in for the PaperPlaneTools native dialogs plug-in (Alert, RateBox): printed, answered by the host's `alert` command.
using System;
using UnityEngine;

namespace PaperPlaneTools
{
    public interface IAlertPlatformOptions { }

    public class AlertIOSOptions : IAlertPlatformOptions
    {
        public Alert.ButtonType PreferableButton;
        public Alert.ButtonType[] ButtonsAddOrder;
    }

    public class Alert
    {
        public enum ButtonType { Positive, Negative }

        private readonly string title, message;
        private string positiveText, negativeText;
        private Action positiveCallback, negativeCallback;

        public Alert(string title = null, string message = null) { this.title = title; this.message = message; }

        public Alert SetPositiveButton(string text, Action callback = null) { positiveText = text; positiveCallback = callback; return this; }

        public Alert SetNegativeButton(string text, Action callback = null) { negativeText = text; negativeCallback = callback; return this; }

        /// <summary>
        /// The options are ignored in this stub, so a preferred button or button order has no
        /// effect; the plug-in applies them to its native iOS dialog.
        /// </summary>
        public Alert AddOptions(IAlertPlatformOptions options) { return this; }

        public void Show()
        {
            string buttons = (positiveText != null ? " [" + positiveText + "]" : "") + (negativeText != null ? " [" + negativeText + "]" : "");
            Debug.Log("[alert] " + title + ": " + message + buttons);
            Current = this;
        }

        // Stand-in: the dialog being shown (null when none).
        private static Alert Current { get; set; }

        // Stand-in, called by the host's `alert positive|negative`.
        public static void Answer(bool positive)
        {
            Alert alert = Current;
            if (alert == null)
            {
                Debug.Log("[alert] no dialog is shown");
                return;
            }
            Debug.Log("[alert] answered " + (positive ? "positive" : "negative"));
            Current = null;
            (positive ? alert.positiveCallback : alert.negativeCallback)?.Invoke();
        }
    }

    public class RateBoxTextSettings
    {
        public string Title, Message, RateButtonTitle, PostponeButtonTitle, RejectButtonTitle;
    }

    public class RateBox
    {
        private const string RatedKey = "RATEBOX_RATED", RejectedKey = "RATEBOX_REJECTED";

        private static RateBox instance;
        public static RateBox Instance { get { return instance ?? (instance = new RateBox()); } }

        public RateBoxTextSettings DefaultTextSettings { get; set; } = new RateBoxTextSettings();

        public bool CheckConditionsAreMet()
        {
            return PlayerPrefs.GetInt(RatedKey, 0) != 1 && PlayerPrefs.GetInt(RejectedKey, 0) != 1;
        }

        public void Show()
        {
            RateBoxTextSettings s = DefaultTextSettings ?? new RateBoxTextSettings();
            // This stub offers only two buttons and leaves PostponeButtonTitle unused, while the
            // plug-in's rate box also shows a postpone button.
            new Alert(s.Title, s.Message)
                .SetPositiveButton(s.RateButtonTitle, Rate)
                .SetNegativeButton(s.RejectButtonTitle, RejectDialog)
                .Show();
        }

        public void RejectDialog()
        {
            PlayerPrefs.SetInt(RejectedKey, 1);
            PlayerPrefs.Save();
            Debug.Log("[ratebox] the player refused to rate");
        }

        private void Rate()
        {
            PlayerPrefs.SetInt(RatedKey, 1);
            PlayerPrefs.Save();
            Debug.Log("[ratebox] opening the store page");
        }
    }
}
