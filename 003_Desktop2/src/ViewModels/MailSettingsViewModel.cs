/*
 * Provides the two connection tests on the mail and SMS settings screen. Testuj checks the SMTP
 * configuration through EmailService and then runs its asynchronous test. TestujSMS reads the SMS
 * login and password from the application settings, hashes the password with MD5 into hex and
 * builds an SMSApi client and factory. Both methods report the outcome through MessageBoxService.
 * Because the class is a POCO view model, that virtual service property is overridden by the
 * generated DevExpress subclass rather than returning this body's null.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using FakturaData;
using Desktop2.Helpers;
using Desktop2.Properties;
using SMSApi.Api;
using System;
using System.Linq;
using System.Text;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class MailSettingsViewModel : ViewModelBase
    {
        protected virtual IMessageBoxService MessageBoxService { get { return null; } }

        /// <summary>
        /// The result of TestujAsync is treated as follows: null means success, and any other
        /// string is the error text shown to the user.
        /// </summary>
        public virtual async void Testuj()
        {
            string brak;
            // When the configuration is incomplete, brak receives the description shown to the
            // user, and no network test runs.
            if (!EmailService.KonfiguracjaSmtpOK(out brak))
            {
                MessageBoxService.ShowMessage(brak, Resources.KonfInternet_TestUstawien, MessageButton.OK, MessageIcon.Error);
                return;
            }
            string blad = await EmailService.TestujAsync();
            if (blad == null)
                MessageBoxService.ShowMessage(Resources.KonfInternet_TestOk, Resources.KonfInternet_TestUstawien, MessageButton.OK, MessageIcon.Information);
            else
                MessageBoxService.ShowMessage(blad, Resources.KonfInternet_TestUstawien, MessageButton.OK, MessageIcon.Error);
        }

        /// <summary>
        /// Encodes the input as UTF-8, hashes it, and writes each byte as two lowercase hex digits,
        /// so an MD5 result is always 32 characters. For example, the byte 0x0A becomes "0a".
        /// </summary>
        static string GetMd5Hash(System.Security.Cryptography.MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            var sBuilder = new System.Text.StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        public virtual void TestujSMS()
        {
            string login = Properties.Settings.Default.SMSLogin;
            string pass = Properties.Settings.Default.SMSPassword;
            // A login or password that contains only whitespace counts as missing.
            if (string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(pass))
            {
                MessageBoxService.ShowMessage(Resources.MailSettings_UzupelnijLoginHasloSms, Resources.PolaczenieSklepu_Polaczenie, MessageButton.OK, MessageIcon.Information);
                return;
            }

            try
            {
                var client = new Client(login);
                System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create();
                client.SetPasswordHash(GetMd5Hash(md5Hash, pass));
                // The success message appears as soon as the client and factory are built without
                // throwing. No message is sent as part of the test.
                var smsApi = new SMSFactory(client, default(SMSApi.Api.ProxyAddress));
                this.MessageBoxService.ShowMessage(Resources.MailSettings_KonfiguracjaSmsKompletna, Resources.PolaczenieSklepu_Polaczenie, MessageButton.OK, MessageIcon.Information);
            }
            catch (Exception ex)
            {
                // The exception text is placed into the localized error string through
                // string.Format.
                this.MessageBoxService.ShowMessage(string.Format(Resources.MailSettings_NieMoznaPolaczycSms, ex.Message), Resources.KotrahentCollection_BladPolaczenia, MessageButton.OK, MessageIcon.Error);
                return;
            }
        }
    }
}
