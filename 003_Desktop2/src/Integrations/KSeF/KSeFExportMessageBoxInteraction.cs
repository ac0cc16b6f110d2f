/*
 * Adapts a DevExpress message box to the export questions: Ask turns a Yes/No/Cancel dialog into
 * send, skip or abort, and Info passes text to an optional sink or else to the startup log.
 */
using System;
using DevExpress.Mvvm;

namespace Desktop2.Integrations.KSeF
{
    public class KSeFExportMessageBoxInteraction : IKSeFExportInteraction
    {
        private readonly IMessageBoxService? _messageBox;
        private readonly Action<string>? _infoSink;

        public KSeFExportMessageBoxInteraction(IMessageBoxService? messageBox, Action<string>? infoSink = null)
        {
            _messageBox = messageBox;
            _infoSink = infoSink;
        }

        public KSeFExportAnswer Ask(string message, string title)
        {
            // Without a message box the answer is always send, so export runs without asking.
            if (_messageBox == null)
                return KSeFExportAnswer.Wyslij;

            var result = _messageBox.ShowMessage(message, title, MessageButton.YesNoCancel, MessageIcon.Question);
            if (result == MessageResult.Yes) return KSeFExportAnswer.Wyslij;
            if (result == MessageResult.No) return KSeFExportAnswer.Pomin;
            // Cancel, or any other result such as a closed dialog, aborts.
            return KSeFExportAnswer.Przerwij;
        }

        public void Info(string message)
        {
            if (_infoSink != null)
            {
                // A given sink replaces the log; the message is not logged too.
                _infoSink(message);
                return;
            }
            try
            {
                App.LogStartup($"KSeF eksport: {message}");
            }
            catch
            {
                // Best-effort diagnostyka - logowanie nie moze nigdy przerwac eksportu.
            }
        }
    }
}
