/*
 * Runs the SMS account check of the mail and SMS settings view model against the SMSLogin and
 * SMSPassword settings, and compares the message it shows with the program's resource strings.
 * TestujSms creates the view model through ViewModelSource so DevExpress services work, registers
 * KomunikatyTestowe as its message service, and returns the captured text.
 */
using System;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Xunit;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// Test konta SMS z ustawień poczty i SMS (MailSettingsViewModel.TestujSMS).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class SmsTests : IDisposable
    {
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();

        public void Dispose() => ustawienia.Dispose();

        private string TestujSms()
        {
            var vm = ViewModelSource.Create(() => new MailSettingsViewModel());
            var okno = new KomunikatyTestowe();
            ((ISupportServices)vm).ServiceContainer.RegisterService(okno);
            vm.TestujSMS();
            return okno.Czekaj();
        }

        [Fact]
        public void Test_konta_SMS_z_loginem_i_haslem_zglasza_kompletna_konfiguracje()
        {
            ustawienia.Ustaw("SMSLogin", "firma").Ustaw("SMSPassword", "tajne");
            Assert.Equal(Desktop2.Properties.Resources.MailSettings_KonfiguracjaSmsKompletna, TestujSms());
        }

        [Fact]
        public void Test_konta_SMS_bez_hasla_prosi_o_uzupelnienie()
        {
            // A password made of a single space must count as missing, so the check has to treat
            // whitespace-only values as empty.
            ustawienia.Ustaw("SMSLogin", "firma").Ustaw("SMSPassword", " ");
            Assert.Equal(Desktop2.Properties.Resources.MailSettings_UzupelnijLoginHasloSms, TestujSms());
        }
    }
}
