using System;
using System.Drawing;
using Desktop2.ViewModels;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    /// <summary>
    /// Druczek nadania przesyłki: jedna strona na każdego zaznaczonego kontrahenta
    /// (SelectedEntities z DruczekNadaniaViewModel) z adresem adresata i usługami przesyłki
    /// wybranymi w modelu widoku (priorytet, potwierdzenie odbioru/doręczenia, SMS, e-mail).
    /// </summary>
    public class DruczekNadaniaReport : XtraReport
    {
        public DruczekNadaniaReport()
        {
            PaperKind = DXPaperKind.A4;
            ReportUnit = ReportUnit.TenthsOfAMillimeter;
            Margins = new DevExpress.Drawing.DXMargins(100, 100, 100, 100);
            DataSource = new ObjectDataSource { Name = "objectDataSource1" };
            DataMember = "SelectedEntities";

            var detal = new DetailBand { HeightF = 900F };
            Bands.Add(detal);

            // Każdy adresat poza pierwszym zaczyna nową stronę.
            int wiersz = 0;
            var nowaStrona = new XRPageBreak { LocationFloat = new PointFloat(0, 0) };
            nowaStrona.BeforePrint += (s, e) => e.Cancel = wiersz++ == 0;
            detal.Controls.Add(nowaStrona);
            BeforePrint += (s, e) => wiersz = 0;

            // Linia advances the captured y after each call, so the call order below is the
            // top-to-bottom order. The nine lines end at 8*80+75 = 715, inside the 900 band.
            float y = 0;
            void Linia(string tekst, Func<DruczekNadaniaViewModel, bool> drukuj = null)
            {
                var l = new XRLabel { Text = tekst, LocationFloat = new PointFloat(0, y), SizeF = new SizeF(1900, 75) };
                if (drukuj != null)
                    l.BeforePrint += (s, e) => e.Cancel = !(((ObjectDataSource)DataSource).DataSource is DruczekNadaniaViewModel vm && drukuj(vm));
                detal.Controls.Add(l);
                y += 80;
            }
            Linia("POTWIERDZENIE NADANIA");
            Linia("Adresat: [SelectedEntities.Name]");
            Linia("[SelectedEntities.Adress]");
            Linia("[SelectedEntities.Code] [SelectedEntities.City]");
            Linia("Przesyłka priorytetowa", vm => vm.Priorytet);
            Linia("Potwierdzenie odbioru", vm => vm.PotwierdzenieOdbioru);
            Linia("Potwierdzenie doręczenia", vm => vm.PotwierdzenieDoreczenia);
            // The SMS and e-mail lines appear only when the corresponding value is non-empty.
            Linia("Powiadomienie SMS: [SMS]", vm => !string.IsNullOrEmpty(vm.SMS));
            Linia("Powiadomienie e-mail: [Email]", vm => !string.IsNullOrEmpty(vm.Email));
        }
    }
}
