/*
 * Issues recurring invoices from a selected template entity. Wystaw works out a range of issue
 * dates, from the template's start date or its newest issued document up to the earlier of now and
 * the template's end date, stepping by the interval type. For each date, WystawDokument creates
 * one document per linked contractor in a fresh unit of work. It copies the template's lines,
 * numbers the document and advances the numbering sequence before saving. After each save it
 * broadcasts an added-document message and, when the EksportDoPDF or AutomatyczneDrukowanie flags
 * are set, exports a PDF or prints.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using Desktop2.Reports;
using FakturaData;
using System;
using System.Buffers;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels;

/// <summary>
/// Lists FakturaCykliczna entities keyed by int through the FakturyCykliczne repository of the unit
/// of work; SelectedEntity is the template that the issuing command acts on.
/// </summary>
public class FakturaCyklicznaCollectionViewModel : CollectionViewModel<FakturaCykliczna, int, IFakturaDBContextUnitOfWork>
{
    /// <summary>
    /// Instances go through ViewModelSource.Create so DevExpress can generate a POCO subclass,
    /// which is why the constructor is protected; with no factory passed, the constructor falls
    /// back to UnitOfWorkSource's default.
    /// </summary>
    public static FakturaCyklicznaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new FakturaCyklicznaCollectionViewModel(unitOfWorkFactory));
    }

    protected FakturaCyklicznaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.FakturyCykliczne)
    {
    }

    /// <summary>
    /// Read inside WystawDokument for each document after it is saved; when both are true, a
    /// document is exported and then printed.
    /// </summary>
    public bool AutomatyczneDrukowanie { get; set; }
    public bool EksportDoPDF { get; set; }

    private ICommand _WystawCommand;
    public ICommand WystawCommand => _WystawCommand ?? (_WystawCommand = new DelegateCommand(Wystaw, CanWystaw));

    /// <summary>
    /// Wystaw dereferences Interwal and WystawDokument dereferences TypDokumentu, so the command
    /// stays disabled until both are set on the selection.
    /// </summary>
    private bool CanWystaw()
    {
        return SelectedEntity != null && SelectedEntity.Interwal != null && SelectedEntity.TypDokumentu != null;
    }

    private void WystawDokument(DateTime datawystawienia)
    {
        // Each contractor gets its own unit of work and SaveChanges, so an exception partway
        // leaves documents for earlier contractors already saved.
        foreach (var kontrahent in SelectedEntity.Kotrahenci)
        {
            var uow = CreateUnitOfWork();
            var dok = uow.Dokumenty.Create(true);

            dok.DataWystawienia = datawystawienia;
            
            dok.DataZakonczenia = datawystawienia.AddDays(SelectedEntity.DataDostawyOffsetDni);
            dok.KotrahentID = kontrahent.KotrahentID;
            dok.TypDokumentuID = SelectedEntity.TypDokumentuID;
            dok.MagazynID = uow.Magazyny.FirstOrDefault().MagazynID;
            dok.WalutaID = uow.Waluty.Where(x => x.Name == "PLN").FirstOrDefault().WalutaID;
            dok.WersjaJezykowaID = uow.WersjeJezykowe.FirstOrDefault().WersjaJezykowaID;

            int NumerMiesiaca = 0, NumerRoku = 0, NumerAsInt = 0;
            // The numbering helper returns the formatted number and fills year, month and sequence
            // through the ref arguments, which are then stored on the document.
            dok.NumerDokumentu = Calculations.CalculateDokumentNumber(datawystawienia, SelectedEntity.TypDokumentuID, SelectedEntity.TypDokumentu.TypyDokumentowEnum, ref NumerRoku, ref NumerMiesiaca, ref NumerAsInt, null);

            dok.NumerAsInt = NumerAsInt;
            dok.NumerMiesiaca = NumerMiesiaca;
            dok.NumerRoku = NumerRoku;

            foreach (var poz in SelectedEntity.PozycjeDokumentu)
            {
                var newPoz = uow.PozycjeDokumentu.Create(true);
                newPoz.CenaBrutto = poz.CenaBrutto;
                newPoz.CenaNetto = poz.CenaNetto;
                newPoz.Ilosc = poz.Ilosc;
                newPoz.JednostkaMiaryID = poz.JednostkaMiaryID;
                newPoz.KwotaVAT = poz.KwotaVAT;
                newPoz.Rabat = poz.Rabat;
                newPoz.StawkaVATID = poz.StawkaVATID;
                newPoz.TowarID = poz.TowarID;
                newPoz.NazwaPozycji = poz.NazwaPozycji;
                newPoz.Uwagi = poz.Uwagi;
                newPoz.WartoscBrutto = poz.WartoscBrutto;
                newPoz.WartoscNetto = poz.WartoscNetto;
                dok.PozycjeDokumentu.Add(newPoz);
            }
            // Both totals start as the gross sum of the copied lines, or 0 when the template has
            // no lines.
            dok.Pozostalo = dok.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            dok.WartoscBrutto = dok.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            dok.FormaPlatnosciID = SelectedEntity.FormaPlatnosciID;

            if (SelectedEntity.OdbiorcaDokumentu != null)
                dok.WystawcaDokumentu = SelectedEntity.OdbiorcaDokumentu.Name ?? " " + SelectedEntity.OdbiorcaDokumentu.Nazwisko;

            dok.UstawKontoZeSlownika(SelectedEntity.KontoBankowe);
            dok.FakturaCyklicznaID = SelectedEntity.FakturaCyklicznaID;
            dok.PodatnikID = 1;

            if (SelectedEntity.PodatnikZwolniony)
            {
                dok.Opis = Desktop2.Properties.Resources.NewDokumentPicker_PodatnikZwolnionyText;
            }

            // The sequence counter for this document type moves to one past the number just used;
            // it belongs to the same unit of work, so the SaveChanges below stores it together
            // with the document.
            var numeracja = uow.Numeracje.ToList().Where(x => x.TypDokumentuID == dok.TypDokumentuID).FirstOrDefault();
            numeracja.NumeracjaOD = NumerAsInt + 1;

            // Adding to the template's collection lets the next Wystaw run resume from this date
            // through Max over Dokumenty.
            SelectedEntity.Dokumenty.Add(dok);

            uow.Dokumenty.Add(dok);
            uow.SaveChanges();

            // Sent after SaveChanges so listeners receive the stored document's ID.
            Messenger.Default.Send(new EntityMessage<Dokument, int>(dok.DokumentID, EntityMessageType.Added));

            if (EksportDoPDF)
            {
                var utworzonyDokument = DokumentReportFactory.Create(dok, Properties.Settings.Default.StylWydruku);

                // PDFs go to a Faktury folder beside the executable, named from the type, the
                // sequence number and the year.
                string PDFPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Faktury");
                if (!Directory.Exists(PDFPath))
                {
                    Directory.CreateDirectory(PDFPath);
                }
                DevExpress.XtraPrinting.PdfExportOptions pdfOptions = new DevExpress.XtraPrinting.PdfExportOptions();
                utworzonyDokument.ExportToPdf(Path.Combine(PDFPath, dok.TypDokumentu.TypyDokumentowEnum.ToString() + "_" + dok.NumerAsInt.ToString() + "_" + dok.NumerRoku.ToString() + ".pdf"));
            }
            if (AutomatyczneDrukowanie)
            {
                var utworzonyDokument = DokumentReportFactory.Create(dok, Properties.Settings.Default.StylWydruku);
                utworzonyDokument.Print();
            }
        }
    }

    private void Wystaw()
    {
        // A null end date leaves the range bounded only by the current time.
        DateTime firstdate = SelectedEntity.DataWystawieniaOD;
        DateTime qlastdate = SelectedEntity.DataWystawieniaDO ?? DateTime.Now;
        var lastdate = firstdate;

        // With issued documents, generation resumes after the newest one; without them, it steps
        // from the start date.
        if (SelectedEntity.Dokumenty.Count > 0)
            lastdate = SelectedEntity.Dokumenty.Max(x => x.DataWystawienia);

        DateTime stopdate;
        // stopdate is the earlier of now and the end date, and every loop below includes it, so a
        // date exactly equal to it is still issued.
        if (DateTime.Now <= qlastdate)
        {
            stopdate = DateTime.Now;
        }
        else
        {
            stopdate = qlastdate;
        }


        switch (SelectedEntity.Interwal.TypInterwalu)
        {
            case TypInterwalu.dzien:
                // The first date is lastdate + (IloscDni - 1) days, for example Jan 1 with
                // IloscDni 7 gives Jan 7, then Jan 14. Resuming after the newest invoice adds the
                // whole interval, so its day is not issued again.
                for (var date = lastdate.AddDays(SelectedEntity.Interwal.IloscDni - (SelectedEntity.Dokumenty.Count > 0 ? 0 : 1)); date <= stopdate; date = date.AddDays(SelectedEntity.Interwal.IloscDni))
                {
                    WystawDokument(date);
                }
                break;
            // IloscDni holds a count of months here. Each step adds to the previous date, so
            // AddMonths clamping carries forward: Jan 31 plus 1 month gives Feb 28 in a non-leap
            // year, and the next step gives Mar 28. Unlike the day case, the start date itself is
            // never issued.
            case TypInterwalu.miesiac:
                for (var date = lastdate.AddMonths(SelectedEntity.Interwal.IloscDni); date <= stopdate; date = date.AddMonths(SelectedEntity.Interwal.IloscDni))
                {
                    WystawDokument(date);
                }
                break;
            // IloscDni counts years here, and AddYears turns Feb 29 plus one year into Feb 28.
            case TypInterwalu.rok:
                for (var date = lastdate.AddYears(SelectedEntity.Interwal.IloscDni); date <= stopdate; date = date.AddYears(SelectedEntity.Interwal.IloscDni))
                {
                    WystawDokument(date);
                }
                break;
            // IloscDni counts weeks here, so a value of 2 steps by 14 days.
            case TypInterwalu.tydzien:
                for (var date = lastdate.AddDays(SelectedEntity.Interwal.IloscDni * 7); date <= stopdate; date = date.AddDays(SelectedEntity.Interwal.IloscDni * 7))
                {
                    WystawDokument(date);
                }
                break;
        }
    }

}
