/*
 * Adds payment and reminder actions to the document list view model, each working on
 * SelectedEntity. A payment is recorded through a dialog and saved in a fresh unit of work, a
 * payment-demand record is created and opened, and an SMS reminder is sent through the SMS API
 * client. Reminder and issuance-confirmation e-mails are composed in one shared SendMailViewModel.
 * Mail actions run in two steps: a dialog method fills that model and shows it, and only the
 * confirm command leads to the async send method, which reads the same instance back. Helpers at
 * the end select all rows and pick export sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.Mvvm;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.ViewModel;
using System.Globalization;
using Desktop2.Common.DataModel;
using FakturaData;
using System.Windows.Forms;
using Desktop2.Helpers;
using Desktop2.Common;
using System.IO;
using System.Windows;
using System.Security.Cryptography;
using SMSApi.Api;
using SMSApi.Api.Action;
using SMSApi.Api.Response;
using System.Windows.Threading;
using System.Net.Mail;
using Desktop2.Views.Common;
using DevExpress.Xpf.Core;
using Desktop2.Properties;

namespace Desktop2.ViewModels
{
    public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Records a payment on the selected document. It fills a RozliczDokumentViewModel from the
        /// entity and shows it in RozliczDialogService; on confirmation it adds the entered amount
        /// to Zaplacono, saves through a new unit of work, copies the values onto SelectedEntity
        /// and broadcasts a Changed message. Nothing happens with no selection or when the dialog
        /// is cancelled.
        /// </summary>
        public void Rozlicz()
        {
            if (SelectedEntity == null)
            {
                return;
            }
            var vm = new RozliczDokumentViewModel();
            vm.NumerDokumentu = SelectedEntity.NumerDokumentu;
            vm.WartoscBrutto = SelectedEntity.WartoscBrutto;
            vm.JuzZaplacono = SelectedEntity.Zaplacono;
            // Remaining amount shown in the dialog: 123.00 gross with 23.00 paid gives 100.00. It
            // also becomes the default payment, so a full settlement needs no typing.
            vm.PozostaloDoZaplaty = SelectedEntity.WartoscBrutto - SelectedEntity.Zaplacono;
            vm.KwotaWplaty = vm.PozostaloDoZaplaty;

            vm.DataZaplaty = DateTime.Now;
            // The default for adding the payment to the cash report comes from user settings, and
            // the user can change it in the dialog.
            vm.DodajDoRaportuKasowego = Properties.Settings.Default.DodawajRozliczoneDoKasy;

            if (SelectedEntity.Kotrahent != null)
            {
                vm.NazwaKontrahenta = SelectedEntity.Kotrahent.Name;
                vm.AdresKontrahenta = SelectedEntity.Kotrahent.Adress;
                vm.KodKontrahenta = SelectedEntity.Kotrahent.Code;
                vm.MiejscowoscKontrahenta = SelectedEntity.Kotrahent.City;
            }
            vm.NazwaDokumentu = SelectedEntity.TypDokumentu != null ? SelectedEntity.TypDokumentu.Name : "";
            // The confirm command does nothing and can always execute, so the dialog closes
            // without validation; the returned command is compared by reference below.
            var confirmation = new UICommand() { Caption = AkceleratorHelper.CaptionAkceptacji(Desktop2.Properties.Resources.Zapisz), IsCancel = false, IsDefault = true, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x => { return; }, x => { return true; }) };
            var list = new List<UICommand>() { confirmation, new UICommand() { Id = MessageBoxResult.Cancel, Caption = Desktop2.Properties.Resources.Anuluj, IsCancel = true, IsDefault = false } };

            var result = RozliczDialogService.ShowDialog(list, Desktop2.Properties.Resources.DokCollection_RozliczDokument, vm);
            // Closing the window gives null and Cancel gives the cancel command; only the exact
            // confirmation instance goes on.
            if (result == null || result != confirmation)
            {
                return;
            }
            // With Zaplacono 23.00, KwotaWplaty 50.00 and WartoscBrutto 123.00, NowaWartosc is
            // 73.00 and KwotaDoZaplaty is 50.00, rounded to two decimals. A payment larger than
            // the remainder gives a negative value.
            var NowaWartosc = SelectedEntity.Zaplacono + vm.KwotaWplaty;
            decimal KwotaDoZaplaty = Math.Round(SelectedEntity.WartoscBrutto - NowaWartosc, 2);

            var unit = CreateUnitOfWork();

            // The document is reloaded in the new unit of work so the change is tracked and saved
            // there; if no row matches, only the in-memory entity below is updated.
            var dok = unit.Dokumenty.Where(x => x.DokumentID == SelectedEntity.DokumentID).FirstOrDefault();
            if (dok != null)
            {
                dok.Zaplacono = NowaWartosc;
                dok.Pozostalo = KwotaDoZaplaty;
                dok.DataZaplaty = vm.DataZaplaty;
                unit.SaveChanges();
            }

                // The displayed entity is updated by hand because the save went through a separate
                // unit of work, not through SelectedEntity.
                SelectedEntity.Zaplacono = NowaWartosc;
                SelectedEntity.Pozostalo = KwotaDoZaplaty;
                SelectedEntity.DataZaplaty = vm.DataZaplaty;
            // Tells views listening for Dokument messages that this document changed, then
            // refreshes bindings on SelectedEntity.
            Messenger.Default.Send(new EntityMessage<Dokument, int>(SelectedEntity.DokumentID, EntityMessageType.Changed));
            this.RaisePropertyChanged(x => x.SelectedEntity);
            // The cash-report step runs only after the payment is saved and the entity updated.
            if (vm.DodajDoRaportuKasowego)
            {
                WystawKPKW();
            }
        }
        /// <summary>
        /// Sends a string message with the token ShowTerminyPlatnosci; whichever receiver
        /// registered for that token handles it.
        /// </summary>
        public void TerminyPlatnosci()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowTerminyPlatnosci");
        }
        /// <summary>
        /// Creates a payment-demand record of the given type for the selected document, saves it
        /// and opens it in the document manager. If the save fails, the error text is shown and
        /// nothing opens.
        /// </summary>
        public void GenerateWezwanie(TypWezwaniaEnum typ)
        {
            if (SelectedEntity == null)
            {
                return;
            }

            var unit = CreateUnitOfWork();

            var wezwanie = unit.WezwaniaDoZaplaty.Create(true);
            wezwanie.DataDokumentu = SelectedEntity.DataWystawienia;
            wezwanie.DataWezwania = DateTime.Now;
            // A 14-day term puts the due date 14 days after DataWystawienia; a missing or zero-day
            // term falls back to the current time.
            if (SelectedEntity.TerminZaplaty != null && SelectedEntity.TerminZaplaty.IloscDni > 0)
            {
                var DataPlatnosci = SelectedEntity.DataWystawienia.AddDays(SelectedEntity.TerminZaplaty.IloscDni);
                wezwanie.DataPlatnosci = DataPlatnosci;
            }
            else
            {
                wezwanie.DataPlatnosci = DateTime.Now;
            }
            wezwanie.DokumentID = SelectedEntity.DokumentID;
            // Missing contractor or taxpayer IDs are stored as 0.
            wezwanie.KotrahentID = SelectedEntity.KotrahentID??0;
            // The demanded amount is the unpaid remainder, not the gross value.
            wezwanie.Kwota = SelectedEntity.Pozostalo;
            wezwanie.PodatnikID = SelectedEntity.PodatnikID??0;
            wezwanie.Podpis = SelectedEntity.WystawcaDokumentu;
            // A fixed term of 5 is written onto every new demand.
            wezwanie.Termin = 5;
            // Looks up the type row whose enum matches the requested type, so such a row must
            // exist for each value passed in.
            wezwanie.TypWezwaniaID = unit.TypyWezwania.Where(x => x.TypWezwaniaEnum == typ).FirstOrDefault().TypWezwaniaID;

            unit.WezwaniaDoZaplaty.Add(wezwanie);

            try
            {
                unit.SaveChanges();
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(string.Format(Desktop2.Properties.Resources.DokumentCollection_WezwanieBladUtworzenia, ex.Message), Desktop2.Properties.Resources.WezwanieDoZaplaty, MessageButton.OK, MessageIcon.Error);
                return;
            }

            // Opens the demand by its key, read from the entity after SaveChanges.
            GetDocumentManagerService().ShowExistingEntityDocument<WezwanieDoZaplaty, int>(this, wezwanie.WezwanieDoZaplatyId);
        }
        /// <summary>
        /// Each of these entry points passes one demand type to GenerateWezwanie.
        /// </summary>
        public void Przypomnienie()
        {
            GenerateWezwanie(TypWezwaniaEnum.Przypomnienie);
        }
        public void Wezwanie()
        {
            GenerateWezwanie(TypWezwaniaEnum.Wezwanie);
        }
        public void WezwanieOstateczne()
        {
            GenerateWezwanie(TypWezwaniaEnum.WezwanieOstateczne);
        }
        /// <summary>
        /// The result is 32 lowercase hex characters, two per byte through the x2 format.
        /// </summary>
        static string GetMd5Hash(MD5 md5Hash, string input)
        {

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            var sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
        /// <summary>
        /// Sends an SMS reminder with the unpaid remainder to the contractor's phone, using the
        /// login and password from settings. It stops with an information box when the credentials
        /// are blank or the phone has fewer than nine digits. Errors of the four caught SMS API
        /// exception types are shown as messages, and other exceptions propagate.
        /// </summary>
        public void WezwanieSMS()
        {
            if (SelectedEntity == null)
            {
                return;
            }

            var login = Desktop2.Properties.Settings.Default.SMSLogin;
            var pass = Desktop2.Properties.Settings.Default.SMSPassword;

            if (string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(pass))
            {
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.DokumentCollection_SmsBrakKonfiguracji, Desktop2.Properties.Resources.DokumentCollection_WiadomoscSms, MessageButton.OK, MessageIcon.Information);
                return;
            }

            // The null-conditional gives a null phone for a document without a contractor, which
            // the next step turns into an empty string.
            string phone = SelectedEntity.Kotrahent?.Phone;

            // zostaw tylko liczby
            phone = new string((phone ?? "").Where(char.IsDigit).ToArray());

            // Only digits are counted, so spaces, dashes or a plus sign don't matter; fewer than
            // nine digits is treated as no number.
            if (phone.Length < 9)
            {
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.DokumentCollection_SmsBrakTelefonu, Desktop2.Properties.Resources.DokumentCollection_WiadomoscSms, MessageButton.OK, MessageIcon.Information);
                return;
            }

            // The amount uses the format 0.00, so 1234.5 becomes 1234.50, with the current
            // culture's decimal separator.
            var wiadomoscSms = "Przypomnienie o platnosci faktury nr " + SelectedEntity.NumerDokumentu +
                        " na kwote " + SelectedEntity.Pozostalo.ToString("0.00") + " zl.";

            try
            {
                var client = new Client(login);
                MD5 md5Hash = MD5.Create();
                // The client gets the MD5 hex of the password rather than the password itself.
                client.SetPasswordHash(GetMd5Hash(md5Hash, pass));
                var smsapi = new SMSFactory(client);

                // Builds and executes one send request; the returned Status holds one entry per
                // message.
                Status result = smsapi.ActionSend()
                    .SetText(wiadomoscSms)
                    .SetTo(phone)
                    .SetSender(string.IsNullOrWhiteSpace(Desktop2.Properties.Settings.Default.SMSLogin) ? "Info" : "Info")
                    .Execute();

                // Collects the IDs of messages that neither failed nor reached a final state,
                // packing them at the front of an array sized to the total count.
                var idsToCheck = new string[result.Count];
                var j = 0;
                for (int i = 0; i < result.List.Count; i++)
                {
                    if (!result.List[i].isError() && !result.List[i].isFinal())
                    {
                        idsToCheck[j] = result.List[i].ID;
                        j++;
                    }
                }

                // Queries the API for the current status of those message IDs.
                result = smsapi.ActionGet().Ids(idsToCheck).Execute();
            }
            catch (ActionException e)
            {
                // Each SMS API exception type shows its message in the same information box.
                MessageBoxService.ShowMessage(e.Message, Desktop2.Properties.Resources.DokumentCollection_WiadomoscSms, MessageButton.OK, MessageIcon.Information);
            }
            catch (ClientException e)
            {
                MessageBoxService.ShowMessage(e.Message, Desktop2.Properties.Resources.DokumentCollection_WiadomoscSms, MessageButton.OK, MessageIcon.Information);
            }
            catch (HostException e)
            {
                MessageBoxService.ShowMessage(e.Message, Desktop2.Properties.Resources.DokumentCollection_WiadomoscSms, MessageButton.OK, MessageIcon.Information);
            }
            catch (ProxyException e)
            {
                MessageBoxService.ShowMessage(e.Message, Desktop2.Properties.Resources.DokumentCollection_WiadomoscSms, MessageButton.OK, MessageIcon.Information);
            }
        }

        /// <summary>
        /// Resolved by key from the view's registered services on each access; both mail actions
        /// show their dialog through it.
        /// </summary>
        protected IDialogService DialogServiceMailWezwanie { get { return this.GetRequiredService<IDialogService>("DialogServiceMailWezwanie"); } }
        /// <summary>
        /// Created on first use and then reused, so the dialog and the send methods share the
        /// recipient, subject and body the user edited.
        /// </summary>
        protected SendMailViewModel SendMailViewModel { get; private set; }
        /// <summary>
        /// Prepares a payment-demand e-mail for the selected document and shows it for editing; on
        /// confirmation it calls SendMailExecute. A template from SzablonEmailService fills the
        /// subject and body, and resource texts are used where the template or its parts are null.
        /// </summary>
        public void WezwanieMail()
        {
            if (SendMailViewModel == null)
            {
                SendMailViewModel = new SendMailViewModel();
            }
            // The due date passed is the issue date plus the term days, or null with no term, in
            // which case the days argument is 0. The bank text joins the bank name and account
            // number and is trimmed, so a missing part leaves no stray space.
            var szablon = Desktop2.Helpers.SzablonEmailService.PrzygotujZWezwania(
                TypWezwaniaEnum.Wezwanie,
                SelectedEntity.NumerDokumentu,
                SelectedEntity.DataWystawienia,
                SelectedEntity.TerminZaplaty == null ? null : (DateTime?)SelectedEntity.DataWystawienia.AddDays(SelectedEntity.TerminZaplaty.IloscDni),
                SelectedEntity.Pozostalo,
                SelectedEntity.Podatnik,
                SelectedEntity.Kotrahent,
                SelectedEntity.TerminZaplaty != null ? SelectedEntity.TerminZaplaty.IloscDni : 0,
                (SelectedEntity.KontoNazwaBanku + " " + SelectedEntity.KontoNumer).Trim());

            // The fallback applies only when the template or its Temat is null; an empty string
            // from the template is kept.
            SendMailViewModel.Temat = szablon?.Temat
                ?? (Resources.DokumentCollection_WezwanieDoZaplaty);
            // The fallback body is built from resource pieces around the document type, number and
            // remainder, formatted with the default ToString.
            SendMailViewModel.Tresc = szablon?.Tresc
                ?? (Resources.DokumentCollection_WezwanieDoZaplatyTresc + SelectedEntity.TypDokumentu.Name + " " + SelectedEntity.NumerDokumentu +
                                    Resources.DokumentCollection_WezwanieDoZaplatyTresc2 + SelectedEntity.Pozostalo.ToString() + Resources.DokumentCollection_WezwanieDoZaplatyTresc3);
            SendMailViewModel.MailOdbiorcy = Helpers.EmailService.AdresDlaDokumentu(SelectedEntity);
            // The confirm command validates the mail model, and setting Cancel on the event args
            // keeps the dialog open so the user can correct the data; null args skip this.
            var confirmation = new UICommand() { Caption = Desktop2.Views.Common.AkceleratorHelper.CaptionAkceptacji(Desktop2.Properties.Resources.Wyslij), IsCancel = false, IsDefault = true, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x => {
                if (!SendMailViewModel.Weryfikuj(SendMailViewModel, MessageBoxService, Resources.DokumentCollection_WysylanieWezwaniaDoZaplaty) && x != null) { x.Cancel = true; }
                return; }, x => { return true; }) };
            var list = new List<UICommand>() { confirmation, new UICommand() { Id = MessageBoxResult.Cancel, Caption = Desktop2.Properties.Resources.Anuluj, IsCancel = true, IsDefault = false } };

            var result = DialogServiceMailWezwanie.ShowDialog(list, Resources.DokumentCollection_WysylanieWezwaniaDoZaplaty, SendMailViewModel);
            // Only the confirmation instance leads to sending.
            if (result == null || result != confirmation)
            {
                return;
            }

            SendMailExecute();
        }
        public string TytulRaportu { get; set; }

        /// <summary>
        /// Sends the prepared demand as HTML through WyslijPrzezSerwis, then records the outcome in
        /// the send history. The document ID and recipient are read before the await, so the
        /// history entry matches what was sent even if the selection changes in the meantime. Being
        /// async void, it returns to the caller at the first await and cannot be awaited.
        /// </summary>
        public async void SendMailExecute()
        {
            // 0 is recorded when nothing is selected.
            var dokumentID = SelectedEntity != null ? SelectedEntity.DokumentID : 0;
            var odbiorca = SendMailViewModel.MailOdbiorcy;

            var status = await WyslijPrzezSerwis(new Desktop2.Helpers.WiadomoscEmail
            {
                Odbiorca = odbiorca,
                Temat = SendMailViewModel.Temat,
                Tresc = SendMailViewModel.Tresc,
                Html = true
            });

            Desktop2.Helpers.HistoriaWysylkiService.Zapisz(dokumentID, TypWezwaniaEnum.Wezwanie, odbiorca, status);
        }
        /// <summary>
        /// Sends the ShowRejestrPlatnosci token to the receiver registered for it.
        /// </summary>
        public void PlatnosciWszystkie()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowRejestrPlatnosci");
        }
        public void PlatnosciSelected()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowRejestrPlatnosci");
        }
        /// <summary>
        /// Builds an HTML confirmation that the selected document was issued and shows it for
        /// editing; on confirmation, SendMailPotwierdzenie sends it. The generated HTML goes into
        /// TrescUkryta, while Tresc starts empty for the user's own note, and the two are joined
        /// when sending.
        /// </summary>
        public void PotwierdzWystawienie()
        {
            if (SendMailViewModel == null)
            {
                SendMailViewModel = new SendMailViewModel();
            }

            SendMailViewModel.Temat = Resources.DokumentCollection_PotwierdzWystawienieTemat;
            SendMailViewModel.Tresc = "";
            SendMailViewModel.MailOdbiorcy = Helpers.EmailService.AdresDlaDokumentu(SelectedEntity);

            string Tresc;

            Tresc = Resources.DokumentCollection_PotwierdzWystawienieNaglowek;
            Tresc += "<strong>" + SelectedEntity.TypDokumentu.Name + " " + SelectedEntity.NumerDokumentu + " </strong><br><br>";
            Tresc += Resources.DokumentCollection_Nabywca;

            // Buyer block: for sales the contractor is the buyer, for purchases the taxpayer, and
            // for warehouse documents PZ takes the contractor and WZ the taxpayer. Other
            // categories or types leave the block empty.
            if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe)
            {
                if (SelectedEntity.Kotrahent != null)
                {
                    Tresc += SelectedEntity.Kotrahent.Name + "<br>" + SelectedEntity.Kotrahent.Adress + "<br>" + SelectedEntity.Kotrahent.Code + " " + SelectedEntity.Kotrahent.City + "<br>NIP: " + SelectedEntity.Kotrahent.NIP + "<br>";
                }
            }
            else if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe)
            {
                if (SelectedEntity.Podatnik != null)
                {
                    Tresc += SelectedEntity.Podatnik.Name + "<br>" + SelectedEntity.Podatnik.Adress + "<br>" + SelectedEntity.Podatnik.Code + " " + SelectedEntity.Podatnik.City + "<br>NIP: " + SelectedEntity.Podatnik.NIP + "<br>";
                }
            }
            else if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyMagazynowe)
            {
                if (SelectedEntity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PZ)
                {
                    if (SelectedEntity.Kotrahent != null)
                    {
                        Tresc += SelectedEntity.Kotrahent.Name + "<br>" + SelectedEntity.Kotrahent.Adress + "<br>" + SelectedEntity.Kotrahent.Code + " " + SelectedEntity.Kotrahent.City + "<br>NIP: " + SelectedEntity.Kotrahent.NIP + "<br>";
                    }
                }
                else if (SelectedEntity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.WZ)
                {
                    if (SelectedEntity.Podatnik != null)
                    {
                        Tresc += SelectedEntity.Podatnik.Name + "<br>" + SelectedEntity.Podatnik.Adress + "<br>" + SelectedEntity.Podatnik.Code + " " + SelectedEntity.Podatnik.City + "<br>NIP: " + SelectedEntity.Podatnik.NIP + "<br>";
                    }
                }
            }

            Tresc += "- <br>";

            Tresc += Resources.DokumentCollection_Tresc;
            Tresc += "<strong></strong><br><br>";
            // A fixed Polish culture makes the currency format independent of machine settings:
            // 1234.5 becomes 1 234,50 zł.
            CultureInfo culture = new CultureInfo("pl-PL");

            Tresc += Resources.DokumentCollection_Wystawiono +
                     SelectedEntity.MiejsceWystawienia +
                     Resources.DokumentCollection_Suma +
                     SelectedEntity.WartoscBrutto.ToString("C", culture) + "</strong> <br>";
            Tresc += "- <br>";
            // The date uses the current culture's short format, unlike the amount above.
            Tresc += Resources.DokumentCollection_DataWystawienia + SelectedEntity.DataWystawienia.ToShortDateString() + "</strong><br>";
            var DataPlatnosci = "";
            // The due date stays empty when there is no term or the term is zero days.
            if (SelectedEntity.TerminZaplaty != null && SelectedEntity.TerminZaplaty.IloscDni > 0)
            {
                var Data = SelectedEntity.DataWystawienia;
                Data = Data.AddDays(SelectedEntity.TerminZaplaty.IloscDni);
                DataPlatnosci = Data.ToShortDateString();
            }
            // A missing payment form gives null through the null-conditional, which concatenates
            // as an empty name.
            Tresc += Resources.DokumentCollection_Platnosc +
                     SelectedEntity.FormaPlatnosci?.Name +
                     Resources.DokumentCollection_Do + DataPlatnosci + "</strong> <br>";
            Tresc += "- <br>";
            Tresc += Resources.DokumentCollection_DaneSprzedawcy;

            // The seller block mirrors the buyer block: purchases take the contractor and sales
            // the taxpayer, and for warehouse documents WZ takes the contractor and PZ the
            // taxpayer.
            if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe)
            {
                if (SelectedEntity.Kotrahent != null)
                {
                    Tresc += SelectedEntity.Kotrahent.Name + "<br>" + SelectedEntity.Kotrahent.Adress + "<br>" + SelectedEntity.Kotrahent.Code + " " + SelectedEntity.Kotrahent.City + "<br>NIP: " + SelectedEntity.Kotrahent.NIP + "<br>";
                }
            }
            else if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe)
            {
                if (SelectedEntity.Podatnik != null)
                {
                    Tresc += SelectedEntity.Podatnik.Name + "<br>" + SelectedEntity.Podatnik.Adress + "<br>" + SelectedEntity.Podatnik.Code + " " + SelectedEntity.Podatnik.City + "<br>NIP: " + SelectedEntity.Podatnik.NIP + "<br>";
                }
            }
            else if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyMagazynowe)
            {
                if (SelectedEntity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.WZ)
                {
                    if (SelectedEntity.Kotrahent != null)
                    {
                        Tresc += SelectedEntity.Kotrahent.Name + "<br>" + SelectedEntity.Kotrahent.Adress + "<br>" + SelectedEntity.Kotrahent.Code + " " + SelectedEntity.Kotrahent.City + "<br>NIP: " + SelectedEntity.Kotrahent.NIP + "<br>";
                    }
                }
                else if (SelectedEntity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PZ)
                {
                    if (SelectedEntity.Podatnik != null)
                    {
                        Tresc += SelectedEntity.Podatnik.Name + "<br>" + SelectedEntity.Podatnik.Adress + "<br>" + SelectedEntity.Podatnik.Code + " " + SelectedEntity.Podatnik.City + "<br>NIP: " + SelectedEntity.Podatnik.NIP + "<br>";
                    }
                }
            }

            Tresc += "<br><br><br>";
            // A resource text and fixed HTML close the generated body.
            Tresc += Resources.DokumentCollection_WyslanoZProgramu;
            Tresc += "<a href=\"http://www.dalnemex.net\">http://www.dalnemex.net </a>, <a href=\"mailto:info@dalnemex.net\">info@dalnemex.net </a><br>";
            Tresc += "<br></font>";

            // Kept apart from Tresc, which the user edits in the dialog.
            SendMailViewModel.TrescUkryta = Tresc;


            // The same validation as the demand mail keeps the dialog open while the data is
            // invalid.
            var confirmation = new UICommand() { Caption = Desktop2.Views.Common.AkceleratorHelper.CaptionAkceptacji(Desktop2.Properties.Resources.Wyslij), IsCancel = false, IsDefault = true, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x => {
                if (!SendMailViewModel.Weryfikuj(SendMailViewModel, MessageBoxService, Resources.DokumentCollection_WysylaniePotwierdzenia) && x != null) { x.Cancel = true; }
                return; }, x => { return true; }) };
            var list = new List<UICommand>() { confirmation, new UICommand() { Id = MessageBoxResult.Cancel, Caption = Desktop2.Properties.Resources.Anuluj, IsCancel = true, IsDefault = false } };

            var result = DialogServiceMailWezwanie.ShowDialog(list, Resources.DokumentCollection_WysylaniePotwierdzenia, SendMailViewModel);
            if (result == null || result != confirmation)
            {
                return;
            }

            SendMailPotwierdzenie();
        }

        /// <summary>
        /// Joins the generated HTML and the user's text with a space, treating a null TrescUkryta
        /// as empty, and sends the result as HTML. Unlike SendMailExecute, it writes no send
        /// history.
        /// </summary>
        public async void SendMailPotwierdzenie()
        {
            string Tresc = "";
            if (SendMailViewModel.TrescUkryta != null)
            {
                Tresc = SendMailViewModel.TrescUkryta;
            }
            Tresc = Tresc + " " + SendMailViewModel.Tresc;

            await WyslijPrzezSerwis(new Desktop2.Helpers.WiadomoscEmail
            {
                Odbiorca = SendMailViewModel.MailOdbiorcy,
                Temat = SendMailViewModel.Temat,
                Tresc = Tresc,
                Html = true
            });
        }

        /// <summary>
        /// Replaces the selection with a new collection of every loaded entity and raises change
        /// notifications for all properties so bound controls pick it up.
        /// </summary>
        public void ZaznaczWszystko()
        {
            SelectedEntities = new System.Collections.ObjectModel.ObservableCollection<Dokument>(Entities);
            this.RaisePropertiesChanged();
        }
        /// <summary>
        /// A null or empty selection falls back to all entities, so the result has rows whenever
        /// the list has any.
        /// </summary>
        List<Dokument> GetExportSource()
        {
            if (SelectedEntities == null || !SelectedEntities.Any())
            {
                return Entities.ToList();
            }
            return SelectedEntities.ToList();
        }
        /// <summary>
        /// With tylkoZaznaczone, a null selection gives an empty list rather than all entities.
        /// </summary>
        List<Dokument> GetExportSource(bool tylkoZaznaczone)
        {
            if (tylkoZaznaczone)
            {
                if (SelectedEntities == null)
                {
                    return new List<Dokument>();
                }
                return SelectedEntities.ToList();
            }
            return Entities.ToList();
        }
        /// <summary>
        /// Only shows an information message; it is virtual so a derived class can replace it.
        /// </summary>
        public virtual void XLS()
        {
            MessageBoxService.ShowMessage(Desktop2.Properties.Resources.DokumentCollection_EksportXlsWPrzygotowaniu,
                                             Desktop2.Properties.Resources.MsgTytul_Informacja, MessageButton.OK, MessageIcon.Information);
        }
    }
}
