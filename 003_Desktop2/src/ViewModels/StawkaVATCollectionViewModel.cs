/*
 * Manages the list of VAT rates. It reorders rates by swapping Kolejnosc with a neighbour, refuses
 * to delete rates that document positions or products still reference, marks one rate as the
 * default, and rebuilds the dictionary from SlownikiDomyslne. Each operation opens its own unit of
 * work, changes tracked entities, saves, then calls Refresh so the grid reloads from the database.
 * The list also reloads whenever the "SlownikiZmienione" message is sent.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using System.Collections.Generic;
using System.Linq;

namespace Desktop2.ViewModels {
    public class StawkaVATCollectionViewModel : Desktop2.Common.ViewModel.CollectionViewModel<StawkaVAT, int, IFakturaDBContextUnitOfWork> {

        public static StawkaVATCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            // ViewModelSource builds the DevExpress POCO proxy, which turns public methods such as
            // PrzeniesWGore into commands with their Can methods as guards.
            return ViewModelSource.Create(() => new StawkaVATCollectionViewModel(unitOfWorkFactory));
        }
        /// <summary>
        /// With no factory given, the default factory from UnitOfWorkSource is used.
        /// </summary>
        protected StawkaVATCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.StawkiVAT) {
        }

        #region Inicjalizacja
        // Odswiezanie kolekcji po pojawieniu sie komunikatu o zmianie slownikow.
        protected override void OnInitializeInRuntime() {
            base.OnInitializeInRuntime();
            // The registration listens for the token, so any string message sent with that token
            // triggers a reload.
            Messenger.Default.Register<string>(this, "SlownikiZmienione", x => Refresh());
        }

        // Kolejnosc wyswietlania/wyboru: Kolejnosc rosnaco, potem StawkaVATID jako tie-breaker.
        private List<StawkaVAT> PobierzUporzadkowane(IFakturaDBContextUnitOfWork uow)
            => uow.StawkiVAT.ToList()
                .OrderBy(x => x.Kolejnosc)
                .ThenBy(x => x.StawkaVATID)
                .ToList();

        // Generyczny shift: zamiana wartosci Kolejnosc z sasiadem w wybranym kierunku.
        private void PrzeniesStawke(int kierunek) {
            if (SelectedEntity == null) return;

            var uow = CreateUnitOfWork();
            var lista = PobierzUporzadkowane(uow);
            // Looks the selection up in a freshly loaded list; idx is -1 if that rate no longer
            // exists.
            int idx = lista.FindIndex(x => x.StawkaVATID == SelectedEntity.StawkaVATID);
            int target = idx + kierunek;
            // Moves past either end do nothing, e.g. moving the first of three rates up gives
            // target -1.
            if (idx < 0 || target < 0 || target >= lista.Count) return;

            // Normalizacja sekwencyjna niezaleznie od stanu DB.
            for (int i = 0; i < lista.Count; i++) lista[i].Kolejnosc = i;
            int tmp = lista[idx].Kolejnosc;
            // After renumbering, swapping the two values swaps positions, e.g. moving index 1 down
            // gives it 2 and the neighbour 1.
            lista[idx].Kolejnosc    = lista[target].Kolejnosc;
            lista[target].Kolejnosc = tmp;

            uow.SaveChanges();
            Refresh();
        }

        public void PrzeniesWGore() => PrzeniesStawke(-1);
        /// <summary>
        /// Only a selection is required, so a move at the first or last row is accepted and then
        /// ignored inside PrzeniesStawke.
        /// </summary>
        public bool CanPrzeniesWGore() => SelectedEntity != null;

        public void PrzeniesWDol() => PrzeniesStawke(1);
        public bool CanPrzeniesWDol() => SelectedEntity != null;
        #endregion

        #region Usuwanie z kontrola uzycia
        // Stawka moze byc wskazana w PozycjaDokumentu (StawkaVATID) i w Towar (StawkaVATID, opcjonalnie).
        public override void Delete(StawkaVAT stawka) {
            if (stawka == null) return;

            var uow = CreateUnitOfWork();
            // Reloads the rate in a new unit of work, so usage counts come from the database
            // rather than the grid row. If the rate is not found, both counts are 0 and deletion
            // goes ahead.
            StawkaVAT full = uow.StawkiVAT.Find(stawka.StawkaVATID);

            int countOfDokCeny = full?.PozycjeDokumentow?.Count ?? 0;
            int countOfTowar   = full?.Towary?.Count ?? 0;

            if (countOfDokCeny > 0 || countOfTowar > 0) {
                List<string> messages = [];
                if (countOfDokCeny > 0)
                    messages.Add(string.Format(Resources.JednostkaMiaryCollection_NaDokumentach, countOfDokCeny));
                if (countOfTowar > 0)
                    messages.Add(string.Format(Resources.JednostkaMiaryCollection_PrzyTowarach, countOfTowar));
                // The usage parts are joined with ", ", so a rate used in both places lists both
                // counts in one warning.
                string msg = string.Format(Resources.StawkaVATCollection_NieMoznaUsunacUzywana, stawka.Name, string.Join(", ", messages));
                MessageBoxService.ShowMessage(msg, Resources.Usun, MessageButton.OK, MessageIcon.Warning);
                return;
            }

            base.Delete(stawka);
        }
        #endregion

        #region Ustawienie domyslnej
        // Wyzerowuje flage na wszystkich pozostalych stawkach i ustawia na wskazanej.
        public void UstawDomyslna(StawkaVAT wiersz) {
            // An explicit row takes priority over the current selection.
            StawkaVAT target = wiersz ?? SelectedEntity;
            if (target == null) return;

            var uow = CreateUnitOfWork();
            int id = target.StawkaVATID;
            foreach (var stawka in uow.StawkiVAT.ToList())
                stawka.Domyslna = (stawka.StawkaVATID == id);
            uow.SaveChanges();
            Refresh();
        }

        public bool CanUstawDomyslna(StawkaVAT wiersz)
            => wiersz != null || SelectedEntity != null;

        // Wrapper z pytaniem + komunikatem.
        public void UstawieniaDomyslne() {
            var response = MessageBoxService.ShowMessage(
                Resources.StawkaVATCollection_PrzywrocDomyslnePytanie,
                Resources.FormaPlatnosciCollection_TytulUstawieniaDomyslne,
                MessageButton.YesNo, MessageIcon.Warning);
            // Any answer other than Yes leaves the data untouched.
            if (response != MessageResult.Yes) return;

            int countOfRecords = WykonajResetDoDomyslnych();
            Refresh();
            if (countOfRecords > 0)
                MessageBoxService.ShowMessage(
                    string.Format(Resources.StawkaVATCollection_PrzywroconoDomyslne, countOfRecords),
                    Resources.FormaPlatnosciCollection_TytulUstawieniaDomyslne,
                    MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Runs the reset without asking, so callers other than UstawieniaDomyslne skip the
        /// confirmation.
        /// </summary>
        public int WykonajResetDoDomyslnych() {
            var uow = CreateUnitOfWork();

            // 1. Usun StawkiVAT nieuzywane w pozycjach dokumentow i towarach.
            var zachowane = new List<string>();
            foreach (var s in uow.StawkiVAT.ToList())
                if ((s.PozycjeDokumentow?.Count ?? 0) == 0 && (s.Towary?.Count ?? 0) == 0)
                    uow.StawkiVAT.Remove(s);
                else
                    zachowane.Add(s.Name);

            // 2. Wstaw domyslne stawki VAT + odpowiednie rodzaje.
            var rodzajeIstniejace = uow.RodzajeStawekVAT.ToList();
            foreach (var (nazwa, stawka, rodzaj) in SlownikiDomyslne.StawkiVAT) {
                // Stawka zachowana (uzywana) nie jest wstawiana drugi raz.
                if (zachowane.Contains(nazwa)) continue;
                var rodzajRekord = rodzajeIstniejace.FirstOrDefault(r => r.Name == rodzaj);
                if (rodzajRekord == null) {
                    rodzajRekord = new RodzajStawkiVAT { Name = rodzaj };
                    uow.RodzajeStawekVAT.Add(rodzajRekord);
                    rodzajeIstniejace.Add(rodzajRekord);
                }
                // The kind is linked through the navigation property, so a newly added kind needs
                // no key yet. Domyslna and Kolejnosc are not set here.
                uow.StawkiVAT.Add(new StawkaVAT {
                    Name        = nazwa,
                    Wartosc     = stawka,
                    RodzajStawki = rodzajRekord
                });
            }

            // A single SaveChanges call commits both the removals and the inserts.
            uow.SaveChanges();
            return 0;
        }
        #endregion
    }
}
