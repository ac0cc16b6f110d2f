/*
 * Holds the recipient, subject, body and hidden body of an outgoing mail, and provides a static
 * check of the recipient address. When the check fails, Blad can show a warning box and then
 * broadcasts a PokazBladPolaMessage naming MailOdbiorcy through the default Messenger, so a
 * listening view can mark that field.
 */
using Desktop2.Common.ViewModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Properties;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class SendMailViewModel : ViewModelBase
    {
        public string MailOdbiorcy { get; set; }
        public string Temat { get; set; }
        public string Tresc { get; set; }
        public string TrescUkryta { get; set; }

        /// <summary>
        /// Wymaga adresu odbiorcy i sprawdza jego format; false = błąd,
        /// pokazany w komunikacie i zaznaczony na polu odbiorcy.
        /// </summary>
        public static bool Weryfikuj(SendMailViewModel vm, IMessageBoxService messageBoxService, string tytul)
        {
            if (vm == null)
                return false;
            // A null address is treated as empty, and the value is trimmed before both checks.
            // MailOdbiorcy itself is left untrimmed.
            string odbiorca = (vm.MailOdbiorcy ?? "").Trim();
            if (string.IsNullOrWhiteSpace(odbiorca))
                return Blad(vm, messageBoxService, tytul, Resources.SendMail_PodajAdresEmail);
            // Because of short-circuiting, Blad runs only when IsValidEmail returns false. Blad
            // always returns false, so the method returns true only for a non-blank, valid
            // address.
            return Desktop2.ViewModels.LicencjonowanieViewModel.IsValidEmail(odbiorca)
                || Blad(vm, messageBoxService, tytul, Resources.SendMail_PodajPoprawnyAdresEmail);
        }

        private static bool Blad(SendMailViewModel vm, IMessageBoxService messageBoxService, string tytul, string komunikat)
        {
            // A null service skips the message box, but the field-error message is still sent.
            if (messageBoxService != null)
                messageBoxService.ShowMessage(komunikat, tytul, MessageButton.OK, MessageIcon.Warning);
            Messenger.Default.Send(new PokazBladPolaMessage(vm, "MailOdbiorcy"));
            return false;
        }
    }
}
