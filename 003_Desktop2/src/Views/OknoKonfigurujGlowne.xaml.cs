/*
 * Picks the DataTemplate for each entry of a configuration panel. Dynamically loaded dictionary
 * nodes get a template found by key among the resources reachable from the container. Fixed pages,
 * represented as StageObject, are matched by comparing their display name with localized strings
 * from the project resources, and each match maps to one of the template properties. Anything
 * unmatched, including items of other types, falls back to the Empty template.
 */
using Desktop2.Helpers;
using Desktop2.ViewModels;
using DevExpress.Xpf.Ribbon;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Each DataTemplate property is assigned from outside, typically in XAML. The selector only
    /// returns the assigned templates and never builds one itself.
    /// </summary>
    public class PanelKonfiguracjiTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Uzytkownicy { get; set; }
        public DataTemplate Numeracja { get; set; }
        public DataTemplate Internet { get; set; }
        public DataTemplate SposobDrukowania { get; set; }
        public DataTemplate Inne { get; set; }
        public DataTemplate SciezkiDostepu { get; set; }
        public DataTemplate BazaDanych { get; set; }
        public DataTemplate Wyglad { get; set; }
        public DataTemplate DrukarkaFiskalna { get; set; }
        // Szablony dla zakładek dzieci DFKonfig
        public DataTemplate DFStawkiVAT { get; set; }
        public DataTemplate DFBiblioteka { get; set; }
        public DataTemplate DFRaporty { get; set; }
        public DataTemplate WygladDokumentu { get; set; }
        // Szablony zakładek dzieci Konf_DokSprzedaz
        public DataTemplate StawkiVAT { get; set; }
        public DataTemplate LiczbyIDaty { get; set; }
        public DataTemplate Ceny { get; set; }
        public DataTemplate TekstyLista { get; set; }
        /// <summary>
        /// Fallback returned for unknown items, empty keys and unmatched names.
        /// </summary>
        public DataTemplate Empty { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Dynamiczne dzieci z XML — szukaj per-klucz w zasobach okna
            // (różne słowniki „w głębi" realizują ten sam ViewModel i podstawiają własny DataTemplate)
            if (item is SlownikWezel slWezel)
            {
                // TryFindResource searches upward through the container's element tree and then
                // the application resources, so each view can supply its own template for the same
                // view model. Without a FrameworkElement container, or with an empty key, no
                // lookup happens.
                if (container is FrameworkElement fe && !string.IsNullOrEmpty(slWezel.Klucz))
                {
                    // For example, a node whose Klucz is "Waluty" looks up the resource
                    // "slownik_Waluty". A resource under that key that is not a DataTemplate is
                    // ignored.
                    if (fe.TryFindResource("slownik_" + slWezel.Klucz) is DataTemplate dtSl)
                        return dtSl;
                }
                // A dictionary node never falls through to the name matching below, even when no
                // template is found.
                return Empty;
            }

            if (item is StageObject obj)
            {
                // Rejecting empty names first also means that a resource string missing from the
                // resources, returned as null, can never produce a match.
                if (string.IsNullOrEmpty(obj.Name)) return Empty;

                // Porównanie po lokalnej nazwie zasobu (ResourceManager już zna culture)
                var rm = Properties.Resources.ResourceManager;
                // Names are localized, so the comparison must use the same culture the labels were
                // built with. When Culture is null, ResourceManager uses the current UI culture.
                var c = Properties.Resources.Culture;

                var nuzy = rm.GetString("KonfUzytkownicy", c);
                var nnum = rm.GetString("KonfNumeracja", c);
                var ninet = rm.GetString("KonfInternet", c);
                var nspd = rm.GetString("KonfSposobDrukowania", c);
                var ninne = rm.GetString("KonfInne", c);
                var nsci = rm.GetString("KonfSciezkiDostepu", c);
                var nbaza = rm.GetString("KonfBazaDanych", c);
                var nwyg = rm.GetString("KonfWyglad", c);
                var ndfs = rm.GetString("KonfDF_Status", c);
                var ndvat = rm.GetString("KonfDF_StawkiVAT", c);
                var ndbib = rm.GetString("KonfDF_Biblioteka", c);
                var ndrap = rm.GetString("KonfDF_Raporty", c);
                var ndf = rm.GetString("KonfDrukarkaFiskalna", c);
                var nvat = rm.GetString("StawkiVAT", c);
                var nld = rm.GetString("KonfLiczbyIDaty", c);
                var nce = rm.GetString("KonfCeny", c);
                var nteksty = rm.GetString("WygladTab_Teksty", c);
                var ndol = rm.GetString("WygladTab_DolnaStopka", c);
                var nobj = rm.GetString("WygladTab_Obiekty", c);
                var nczc = rm.GetString("WygladTab_Czcionki", c);
                var nlogo = rm.GetString("WygladTab_LogoITlo", c);
                var ntab = rm.GetString("WygladTab_Tabela", c);
                var npiec = rm.GetString("WygladTab_Pieczatka", c);
                var nstyle = rm.GetString("WygladTab_StyleDokumentu", c);

                // Checks run in order and the first equal string wins. The == operator compares
                // ordinally, so any difference in case or spacing is a miss.
                if (obj.Name == nuzy) return Uzytkownicy;
                if (obj.Name == nnum) return Numeracja;
                if (obj.Name == ninet) return Internet;
                if (obj.Name == nspd) return SposobDrukowania;
                if (obj.Name == ninne) return Inne;
                if (obj.Name == nsci) return SciezkiDostepu;
                if (obj.Name == nbaza) return BazaDanych;
                if (obj.Name == nwyg) return Wyglad;
                // The KonfDF_Status name here and the KonfDrukarkaFiskalna name below both lead to
                // the same DrukarkaFiskalna template.
                if (obj.Name == ndfs) return DrukarkaFiskalna;
                if (obj.Name == ndvat) return DFStawkiVAT;
                if (obj.Name == ndbib) return DFBiblioteka;
                if (obj.Name == ndrap) return DFRaporty;
                if (obj.Name == ndf) return DrukarkaFiskalna;
                if (obj.Name == nvat) return StawkiVAT;
                if (obj.Name == nld) return LiczbyIDaty;
                if (obj.Name == nce) return Ceny;
                if (obj.Name == nteksty) return TekstyLista;
                // All seven document-appearance tabs share the single WygladDokumentu template.
                if (obj.Name == ndol || obj.Name == nobj || obj.Name == nczc ||
                    obj.Name == nlogo || obj.Name == ntab || obj.Name == npiec || obj.Name == nstyle)
                    return WygladDokumentu;
            }

            // StageObjects whose name matched nothing, and items of any other type, end here.
            return Empty;
        }
    }
}
