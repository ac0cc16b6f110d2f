/*
 * Holds the data for a nine-step setup wizard. KreatorData.GetKreatory builds the fixed list of
 * steps, each with a body text, a question, a step caption and, for every step except the last, a
 * documentType string naming what to show when the user agrees. KreatorViewModel carries the step
 * list, the current step and index, a last-step flag and four dialog commands, all of them set
 * from outside. Its only behaviour is to listen for a "Change" message and then announce that its
 * properties have changed, so bound views re-read whatever was assigned to them.
 */
using System.Collections.ObjectModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels
{
    [POCOViewModel()]
    public class KreatorViewModel : ViewModelBase 
    {
        /// <summary>
        /// These are plain auto-properties with no notification of their own; a view bound to them
        /// sees new values only after the blanket refresh the constructor wires to the "Change"
        /// message.
        /// </summary>
        public KreatorData KreatorDataItem { get; set; }
        public int CurrentIndex { get; set; }
        public DevExpress.Mvvm.UICommand ZamknijUICommand { get; set; }
        public DevExpress.Mvvm.UICommand WsteczUICommand { get; set; }
        public DevExpress.Mvvm.UICommand PominUICommand { get; set; }
        public DevExpress.Mvvm.UICommand NastepnyUICommand { get; set; }
        public DevExpress.Mvvm.UICommand TakUICommand { get; set; }
        public bool OstatniKrok { get; set; }
        public ObservableCollection<KreatorData> Kroki { get; set; }
        public KreatorData KrokAktualny { get; set; }


        /// <summary>
        /// Registers this instance with the default messenger for string messages sent under the
        /// "Change" token. The message text is ignored, and every such message calls
        /// RaisePropertiesChanged with no names, which refreshes all properties rather than one.
        /// </summary>
        public KreatorViewModel() {
            Messenger.Default.Register<string>(this, "Change", x=>{
                RaisePropertiesChanged();
            });
        }


    }

    /// <summary>
    /// One wizard step; KreatorDataID runs from 1 to 9, and Krok holds the matching "Krok n z 9"
    /// caption as display text, not as a number.
    /// </summary>
    public class KreatorData {
        public int KreatorDataID { get; set; }
        public string Tresc { get; set; } = null!;
        public string Krok { get; set; } = null!;
        public string Pytanie { get; set; } = null!;
        /// <summary>
        /// This is null for the final step, so code that acts on a step's documentType has to
        /// handle a missing value.
        /// </summary>
        public string? documentType { get; set; }

        /// <summary>
        /// Builds a new collection of new step objects on every call, so callers can change the
        /// returned items without affecting later calls; the order of the Add calls is the step
        /// order.
        /// </summary>
        public static ObservableCollection<KreatorData> GetKreatory()
        {
            var dataSet = new ObservableCollection<KreatorData>();
            // The single local is reassigned for each step only after the previous object has been
            // added, so the list holds nine distinct objects.
            var dataModel = new KreatorData
            {
                Tresc = "Możesz teraz zmienić podstawowe ustawienia konfiguracji programu m.in. dostosować numerację dokumentów i zmienić lokalizację przechowywanych danych",
                Pytanie = "Czy chcesz teraz zmienić podstawowe ustawienia programu?",
                Krok = "Krok 1 z 9",documentType= "ShowNumeracje",
                KreatorDataID = 1
            };
            dataSet.Add(dataModel);
            dataModel = new KreatorData
            {
                Tresc = "Możesz teraz zmienić wygląd tworzonych przez programu dokumentów m.in. logo i pieczątka firmy, treść napisów informacyjnych, czcionki i style",
                Pytanie = "Czy chcesz teraz zmienić wygląd dokumentów ?",
                Krok = "Krok 2 z 9",
                documentType = "ShowWyglad",
                KreatorDataID = 2
            };
            dataSet.Add(dataModel);
            dataModel = new KreatorData
            {
                Tresc = "Możesz teraz zmienić dane podatnika/sprzedawcy i domyślnie miejsce wystawiania dokumentów.",
                Pytanie = "Czy chcesz teraz zmienić dane podatnika ?",
                Krok = "Krok 3 z 9",
                documentType = "ShowPodatnik",
                KreatorDataID = 3
            };
            dataSet.Add(dataModel);
            dataModel = new KreatorData
            {
                Tresc = "Możesz teraz ustalić miejsce przechowywania kopii danych oraz jakie typy dokumentów będą archiwizowane.",
                Pytanie = "Czy chcesz teraz ustalić miejsce przechowywania kopii ?",
                Krok = "Krok 4 z 9",
                documentType = "ShowKopia",
                KreatorDataID = 4
            };
            dataSet.Add(dataModel);
            dataModel = new KreatorData
            {
                Tresc = "Możesz teraz sprawdzić zdefiniowane w programie jednostki miar i dopisać nowe.",
                Pytanie = "Czy chcesz sprawdzić istniejące jednostki miar ?",
                Krok = "Krok 5 z 9",
                documentType = "ShowJednostki",
                KreatorDataID = 5
            };
            dataSet.Add(dataModel);
            dataModel = new KreatorData
            {
                Tresc = "Możesz teraz dodać uzywane przez Ciebie konta bankowe.",
                Pytanie = "Czy chcesz teraz dodać konta bankowe ?",
                Krok = "Krok 6 z 9",
                documentType = "ShowListaKont",
                KreatorDataID = 6
            };
            dataSet.Add(dataModel);
            dataModel = new KreatorData
            {
                Tresc = "Możesz teraz sprawdzić zdefiniowane w programie sposoby płatności i dopisać nowe.",
                Pytanie = "Czy chcesz teraz sprawdzić istniejące sposoby płatności ?",
                Krok = "Krok 7 z 9",
                documentType = "ShowFormyPlatnosci",
                KreatorDataID = 7
            };
            dataSet.Add(dataModel);
            dataModel = new KreatorData
            {
                Tresc = "Możesz teraz dodać uzytkowników do programu i nadać im uprawnienia.",
                Pytanie = "Czy chcesz teraz dodać użytkowników ?",
                Krok = "Krok 8 z 9",
                documentType = "ShowUzytkownicy",
                KreatorDataID = 8
            };
            dataSet.Add(dataModel);
            // The closing step has an empty question and no documentType, so it offers nothing to
            // open.
            dataModel = new KreatorData
            {
                Tresc = "Dziękujemy! Możesz w dowolnym momencie ponownie wywołać kreator klikając przycisk z paska narzędzi.",
                Pytanie = "",
                Krok = "Krok 9 z 9",
                KreatorDataID = 9
            };
            dataSet.Add(dataModel);
            return dataSet;
        }
    }

}
