/*
 * Sends a report by e-mail in one pass: the user edits the subject, body and recipient in a
 * dialog, then the report from the caller's factory is rendered to PDF in memory and attached, the
 * send result goes to an optional callback, and the outcome is shown in a message box. The dialog,
 * PDF rendering and sending run strictly in that order, and each earlier step can end the flow
 * before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Desktop2.Properties;
using Desktop2.ViewModels;
using Desktop2.Views.Common;
using DevExpress.Mvvm;
using DevExpress.XtraReports.UI;

namespace Desktop2.Helpers;

public static class WysylkaMailHelper
{
    /// <summary>
    ///     Otevre dialog editace mailu, vykresli PDF raport, posle ho jako
    ///     prilohu a zobrazi vysledek. Pri neuspesne validaci dialog zustava otevreny.
    /// </summary>
    /// <param name="poWyslaniu">
    ///     Volano s adresou odbiorcy a chybou odeslani (null = uspech), pred zobrazenim
    ///     vysledku uzivateli. Nevola se, kdyz render PDF vyhodi vyjimku.
    /// </param>
    public static async Task WyslijRaportMailem(IDialogService dialogSendMail, IMessageBoxService messageBox,
        string tytulOkna, SzablonEmailService.WypelnionySzablon? szablon, string fallbackTemat, string fallbackTresc, string? odbiorca,
        Func<XtraReport> utworzRaport, string nazwaZalacznika, Action<string, string>? poWyslaniu = null)
    {
        // When a template is given, its subject and body take precedence over the fallbacks; a
        // null recipient becomes an empty string.
        SendMailViewModel model = new()
        {
            Temat = szablon != null ? szablon.Temat : fallbackTemat,
            Tresc = szablon != null ? szablon.Tresc : fallbackTresc,
            MailOdbiorcy = odbiorca ?? ""
        };

        UICommand wyslijCmd = new()
        {
            Caption = AkceleratorHelper.CaptionAkceptacji(Resources.Wyslij),
            IsDefault = true,
            IsCancel = false,
            Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x =>
            {
                // Setting Cancel when validation fails keeps the dialog open so the user can
                // correct the fields; Cancel can only be set when the dialog passes event
                // arguments.
                if (!SendMailViewModel.Weryfikuj(model, messageBox, tytulOkna) && x != null)
                {
                    x.Cancel = true;
                }
            }, x => true)
        };
        UICommand anulujCmd = new()
        {
            Id = MessageBoxResult.Cancel,
            Caption = Resources.Anuluj,
            IsCancel = true
        };

        // Any result other than the send command, including closing the window, ends the method
        // before a report is built.
        if (dialogSendMail.ShowDialog(new List<UICommand> { wyslijCmd, anulujCmd }, tytulOkna, model) !=
            wyslijCmd)
        {
            return;
        }

        byte[]? daneRaportu;
        try
        {
            // The factory runs only after the user confirms; CreateDocument builds the pages that
            // ExportToPdf then writes into the memory stream.
            XtraReport raport = utworzRaport();
            raport.CreateDocument();
            using MemoryStream ms = new();
            raport.ExportToPdf(ms);
            daneRaportu = ms.ToArray();
        }
        catch (Exception ex)
        {
            // A rendering failure shows the exception message and returns before sending, so the
            // callback is not called.
            messageBox.ShowMessage(string.Format(Resources.WysylkaMailHelper_NiePrzygotowanoPdf, ex.Message), tytulOkna,
                MessageButton.OK, MessageIcon.Error);
            return;
        }

        // The model is read after the dialog closes, so the user's edits are what get sent.
        string? bledMail = await EmailService.WyslijAsync(new WiadomoscEmail
        {
            Odbiorca = model.MailOdbiorcy,
            Temat = model.Temat,
            Tresc = model.Tresc,
            Html = true,
            Zalaczniki =
            {
                new ZalacznikEmail
                {
                    Nazwa = nazwaZalacznika,
                    Dane = daneRaportu,
                    TypMime = "application/pdf"
                }
            }
        });

        // Chyba callbacku nesmi zablokovat zobrazeni vysledku.
        if (poWyslaniu != null)
        {
            try
            {
                // The recipient passed here is the one the user entered in the dialog, not the
                // original argument.
                poWyslaniu(model.MailOdbiorcy, bledMail);
            }
            catch
            {
            }
        }

        // Chyba se zobrazi vzdy; potvrzeni uspechu jen pri zapnutem MailIsDefault.
        if (bledMail != null)
        {
            messageBox.ShowMessage(bledMail, tytulOkna, MessageButton.OK, MessageIcon.Error);
        }
        else if (Settings.Default.MailIsDefault)
        {
            messageBox.ShowMessage(Resources.DokumentCollection_WiadomoscZostalaWyslanaPomyslnie, tytulOkna,
                MessageButton.OK, MessageIcon.Information);
        }
    }
}
