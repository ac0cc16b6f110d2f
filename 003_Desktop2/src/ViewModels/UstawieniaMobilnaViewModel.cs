/*
 * Holds the login, import scope and progress state of the mobile synchronisation dialog, and moves
 * the login and scope values to and from the application's Properties.Settings. With
 * [POCOViewModel] and virtual properties, DevExpress can generate change notification for each
 * property. WczytajZUstawien fills the fields from settings, ZapiszDoUstawien writes them back and
 * saves, and ClearSensitiveData drops the password unless it is to be remembered.
 */
using DevExpress.Mvvm.DataAnnotations;

namespace Desktop2.ViewModels
{
     [POCOViewModel]
     public class UstawieniaMobilnaViewModel
     {
          public virtual string Uzytkownik { get; set; }
          public virtual string Haslo { get; set; }
          public virtual bool ZapamietajHaslo { get; set; }
          public virtual bool ImportFirm { get; set; }
          public virtual bool ImportCennik { get; set; }
          public virtual bool ImportDokumenty { get; set; }
          public virtual SyncDirection SyncDirection { get; set; }
          public virtual string StatusMessage { get; set; }
          public virtual double PostepProcent { get; set; }
          public virtual string EtapPrac { get; set; }
          public virtual bool IsSynchronizing { get; set; }

          /// <summary>
          /// These defaults apply until WczytajZUstawien runs: all three import ranges are on and
          /// both sync directions are used.
          /// </summary>
          public UstawieniaMobilnaViewModel()
          {
               ImportFirm = true;
               ImportCennik = true;
               ImportDokumenty = true;
               SyncDirection = SyncDirection.Both;
          }

          public void WczytajZUstawien()
          {
               Uzytkownik = Properties.Settings.Default.MobilnaUzytkownik;
               ZapamietajHaslo = Properties.Settings.Default.MobilnaZapamietajHaslo;
               // The stored password is loaded only when the remember flag is set; otherwise Haslo
               // keeps whatever value it already had.
               if (ZapamietajHaslo)
               {
                    Haslo = Properties.Settings.Default.MobilnaHaslo;
               }
               ImportFirm = Properties.Settings.Default.MobilnaZakresFirmy;
               ImportDokumenty = Properties.Settings.Default.MobilnaZakresDokumenty;
               ImportCennik = Properties.Settings.Default.MobilnaZakresCennik;
               // The direction is not kept in settings, so every load resets it to Both.
               SyncDirection = SyncDirection.Both;
          }

          public void ZapiszDoUstawien()
          {
               Properties.Settings.Default.MobilnaUzytkownik = Uzytkownik ?? "";
               Properties.Settings.Default.MobilnaZapamietajHaslo = ZapamietajHaslo;
               // When the password is not to be remembered, an empty string is stored, which
               // replaces any password saved earlier.
               Properties.Settings.Default.MobilnaHaslo = ZapamietajHaslo ? (Haslo ?? "") : "";
               Properties.Settings.Default.MobilnaZakresFirmy = ImportFirm;
               Properties.Settings.Default.MobilnaZakresDokumenty = ImportDokumenty;
               Properties.Settings.Default.MobilnaZakresCennik = ImportCennik;
               Properties.Settings.Default.Save();
          }

          public void ClearSensitiveData()
          {
               if (!ZapamietajHaslo)
               {
                    Haslo = null;
               }
          }
     }
}
