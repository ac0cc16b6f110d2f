/*
 * Checks the XAML views against their view models without running the UI. Each .xaml under the
 * source tree is read as XML, and its runtime or design DataContext is resolved to a type in
 * Desktop2.dll. The compiled IL of Desktop2 is scanned with Mono.Cecil to find which views get
 * opened, which dialog services show which models, and which code calls which command methods.
 * Reflection then checks bindings against model properties and POCO-generated commands. Each test
 * collects every mismatch into a list and fails once with the sorted list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Backend.Tests.Integrations;
using Backend.Tests.Start;
using Desktop2.Common.ViewModel;
using Desktop2.ViewModels;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;
using Xunit;

namespace Backend.Tests.Widoki
{
    /// <summary>
    /// Widoki (XAML czytany jako XML) i ich modele widoku (Desktop2.dll): każdy widok, który program otwiera
    /// bez modelu widoku, ma model na korzeniu, a każde {Binding} w zasięgu korzenia trafia we właściwość
    /// publiczną modelu albo w komendę XCommand, którą model POCO tworzy z metody X.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class WidokiTests
    {
        /// <summary>
        /// The x: namespace, used for x:Class and x:Name.
        /// </summary>
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// The d: design namespace. A model given only as d:DataContext resolves a type for binding
        /// checks, but it does not count as the view's own model.
        /// </summary>
        private static readonly XNamespace D = "http://schemas.microsoft.com/expression/blend/2008";
        /// <summary>
        /// Elements whose bindings resolve against another DataContext; Wiazania does not descend
        /// into them.
        /// </summary>
        private static readonly string[] Szablony = { "DataTemplate", "HierarchicalDataTemplate", "ControlTemplate", "ItemsPanelTemplate", "Style" };
        private static readonly Assembly Desktop2 = typeof(FakturaDBContextViewModel).Assembly;

        /// <summary>
        /// Nazwa is the short x:Class name. Tekst is the XAML plus its code-behind. WlasnyModel is
        /// true only for a runtime DataContext on the root.
        /// </summary>
        private sealed record Widok(string Nazwa, XElement Korzen, string Tekst, Type Model, bool WlasnyModel);

        [Fact]
        public void Widoki_otwierane_bez_modelu_maja_go_na_korzeniu_a_wiazania_trafiaja_w_model()
        {
            var widoki = WczytajWidoki();

            // Cele nawigacji: główny widok, moduły, ShowByType, edytory encji (GetDocumentTypeName<TEntity>()).
            var cele = new Dictionary<string, string> { ["FakturaDBContextView"] = "MainWindow" };
            // Building the main view model needs a program database and settings, and is done only
            // to read its modules.
            using (var baza = new BazaProgramu())
            using (new UstawieniaTestowe { ZapisywanePrzezProgram = true })
            {
                // Modules without a NavAction are opened by their DocumentType, the view name.
                foreach (var m in FakturaDBContextViewModel.Create().Modules.Where(m => m.NavAction == null))
                    cele.TryAdd(m.DocumentType, "moduł " + m.ModuleTitle);
            }
            var nazwaneWidoki = new Dictionary<string, string>();
            using (var modul = ModuleDefinition.ReadModule(Desktop2.Location))
                foreach (var metoda in modul.GetTypes().SelectMany(t => t.Methods).Where(m => m.HasBody))
                {
                    var ins = metoda.Body.Instructions;
                    // Marks methods that call CreateDocument, whose string literals are then read
                    // as view names.
                    bool tworzyDokument = ins.Any(i => (i.Operand as MethodReference)?.Name == "CreateDocument");
                    foreach (var i in ins)
                    {
                        // Only counts ShowByType calls whose view name is a literal pushed right
                        // before the call.
                        if (i.Operand is MethodReference r && r.Name == "ShowByType" && i.Previous.OpCode == OpCodes.Ldstr)
                            cele.TryAdd((string)i.Previous.Operand, "ShowByType");
                        // Entity editors are named after the entity type plus "View". Open generic
                        // arguments are skipped because their name is not a real entity.
                        if (i.Operand is GenericInstanceMethod g && g.Name is "ShowNewEntityDocument" or "ShowExistingEntityDocument"
                            && g.GenericArguments[0] is not GenericParameter)
                            cele.TryAdd(g.GenericArguments[0].Name + "View", "edytor w " + metoda.DeclaringType.Name);
                        // These views only need to exist; unlike cele, they are not required to
                        // have their own model.
                        if (tworzyDokument && i.OpCode == OpCodes.Ldstr && Regex.IsMatch((string)i.Operand, @"^[A-Z]\w+View$"))
                            nazwaneWidoki.TryAdd((string)i.Operand, "CreateDocument w " + metoda.DeclaringType.Name);
                    }
                }
            // A view that offers New or Edit on a CollectionViewModel<TEntity, ...> model opens
            // TEntity's editor. The loop walks base types until it finds that generic base with a
            // concrete first argument.
            foreach (var w in widoki.Values.Where(w => Regex.IsMatch(w.Tekst, @"\b(New|Edit)Command\b|\.(New|Edit)\(")))
                for (var t = w.Model; t != null; t = t.BaseType)
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(CollectionViewModel<,,>) && !t.GetGenericArguments()[0].IsGenericParameter)
                        cele.TryAdd(t.GetGenericArguments()[0].Name + "View", "edytor z " + w.Nazwa);

            var bledy = new List<string>();
            // Every navigation target must exist as a view and must set its own DataContext.
            foreach (var (cel, kto) in cele)
                if (!widoki.TryGetValue(cel, out var w)) bledy.Add($"{cel} ({kto}): brak widoku");
                else if (!w.WlasnyModel) bledy.Add($"{cel} ({kto}): brak DataContext (ViewModelSource) na korzeniu");
            foreach (var (cel, kto) in nazwaneWidoki.Where(x => !widoki.ContainsKey(x.Key)))
                bledy.Add($"{cel} ({kto}): brak widoku");
            // Checks each distinct first path segment of the root-scope bindings.
            foreach (var w in widoki.Values)
                foreach (string nazwa in Wiazania(w.Korzen, true).Select(Sciezka).Where(n => n != null).Distinct())
                {
                    // Without a model every binding would fail, so one error per view is enough.
                    if (w.Model == null) { bledy.Add($"{w.Nazwa}: {{Binding {nazwa}}} bez modelu widoku"); break; }
                    if (!Ma(w.Model, nazwa)) bledy.Add($"{w.Nazwa}: {w.Model.Name} nie ma {nazwa}");
                }
            Assert.True(bledy.Count == 0, bledy.Count + " błędów:\n" + string.Join("\n", bledy.OrderBy(b => b)));
        }

        /// <summary>
        /// Usługa dialogowa widoku (x:Name, bez nazwy: ""), o którą prosi jego model i przez którą pokazuje model
        /// mający widok, ma ViewTemplate z widokiem tego modelu (bez niego okno dialogowe jest puste).
        /// </summary>
        [Fact]
        public void Uslugi_dialogowe_pokazuja_model_w_jego_widoku()
        {
            var widoki = WczytajWidoki();
            var pokazane = new List<(string Klasa, string Usluga, string Model)>();
            using (var modul = ModuleDefinition.ReadModule(Desktop2.Location))
                foreach (var metoda in modul.GetTypes().SelectMany(t => t.Methods).Where(m => m.HasBody))
                {
                    // Expands short opcodes such as ldloc.0 into their long form, so that
                    // local-variable operands appear as VariableDefinition below.
                    metoda.Body.SimplifyMacros();
                    var klasa = metoda.DeclaringType;
                    while (klasa.DeclaringType != null) klasa = klasa.DeclaringType;
                    // Holds the most recent dialog service fetched in this method; a later
                    // ShowDialog call is matched to it.
                    string usluga = null;
                    foreach (var i in metoda.Body.Instructions)
                        if (Usluga(i) is string u) usluga = u;
                        else if (usluga != null && (i.Operand as MethodReference)?.Name == "ShowDialog" && i.Previous.Operand switch
                            { MethodReference m => m.ReturnType, FieldReference f => f.FieldType, VariableDefinition v => v.VariableType, _ => null } is TypeReference t)
                            pokazane.Add((klasa.FullName, usluga, t.FullName.Replace('/', '+')));
                }
            // True when t or any of its base types is klasa, so services used in a base class also
            // count for derived models.
            bool Z(Type t, string klasa) => t != null && (t.FullName == klasa || Z(t.BaseType, klasa));
            var bledy = new List<string>();
            foreach (var w in widoki.Values.Where(w => w.Model != null))
                foreach (var e in w.Korzen.Descendants().Where(e => e.Name.LocalName == "DialogService"))
                {
                    // An unnamed service matches the "" that Usluga returns for GetService without
                    // a name.
                    string nazwa = (string)e.Attribute(X + "Name") ?? "";
                    var modele = pokazane.Where(p => p.Usluga == nazwa && Z(w.Model, p.Klasa))
                        .Select(p => p.Model).Distinct().ToList();
                    // The element inside DialogService.ViewTemplate's DataTemplate is the view
                    // itself, and its local name is the view's class name.
                    var szablon = e.Descendants().FirstOrDefault(d => d.Parent.Name.LocalName == "DataTemplate" && d.Parent.Parent.Name.LocalName == "DialogService.ViewTemplate");
                    // An error is recorded when a shown model has a view but the service has no
                    // template. It is also recorded when the template's view is unknown or has a
                    // different model than one shown.
                    if (szablon == null && modele.Any(m => widoki.Values.Any(v => v.Model?.FullName == m)))
                        bledy.Add($"{w.Nazwa}: {nazwa} pokazuje {string.Join(", ", modele)} bez ViewTemplate");
                    else if (szablon != null && (!widoki.TryGetValue(szablon.Name.LocalName, out var v) || modele.Any(m => m != v.Model?.FullName)))
                        bledy.Add($"{w.Nazwa}: {nazwa} pokazuje {string.Join(", ", modele)} w {szablon.Name.LocalName}");
                }
            Assert.True(bledy.Count == 0, bledy.Count + " błędów:\n" + string.Join("\n", bledy.OrderBy(b => b)));
        }

        /// <summary>Metody głównego modelu, których widok otwiera już moduł nawigacji (ten sam widok, inna droga).</summary>
        private static readonly string[] OtwieraneModulem =
        {
            "AnalizaZysku", "BaseLinker", "Cykliczne", "DeklaracjaVIUD", "DokumentyMag", "DokumentyMagazynowe",
            "DruczekNadania", "DrukSeryjny", "EksportSklepy", "EksportSynchronizacjaMobilna", "Etykiety", "EwidencjaVAT",
            "ImportMobilnaFaktura", "ImportSklepy", "KalkulatorOdsetkowy", "Kasowe", "Kilometrowka", "KodyKreskowe",
            "Koperty", "Kotrahenci", "KPiR", "KsiazkaNadawcza", "KwotyPobrania", "Listy", "NewDokumentMagazynowy",
            "NewZakupZPickerem", "NewZamowienieZPickerem", "NotaKorygujaca", "NotaObciazeniowa", "NotaOdsetkowa",
            "NowaFaktura", "Organizator", "PrestaShop", "Przejazdy", "Przesylka", "PrzychodyZaplaty", "RaportKasowy",
            "RaportProgramu", "RaportSprzedazy", "RejestrPlatnosciy", "RejestrPrzelewow", "Samochody", "Show", "Sklepy",
            "SprzedazWgKlientow", "SprzedazWgTowarow", "SprzedazWgUslug", "StanyMagazynowe", "Statystyki",
            "SymchronizacjaMobilna", "Tlumaczenia", "TowaryiUslugi", "Umowa", "UproszczonyRejestr", "Ustawienia",
            "Weryfikator", "WezwanieDoZaplaty", "WooCommerce", "Wydatki", "WygladWezel", "ZUS"
        };

        /// <summary>
        /// Każda komenda modelu widoku ustawionego na korzeniu widoku (metoda publiczna, z której model POCO robi
        /// XCommand, albo publiczna właściwość ICommand) jest związana w widoku (XAML albo jego kod), wołana
        /// z kodu spoza modelu, z metody, którą woła host (nadpisanie, odbiorca wiadomości), albo uruchamiana
        /// przez moduł nawigacji (NavAction).
        /// </summary>
        [Fact]
        public void Komendy_modelu_maja_kontrolke_w_widoku()
        {
            // Wywołania: (typ wołanej metody, nazwa) → kto woła: klasa (spoza modelu liczy się jak kontrolka),
            // "NavAction" (moduł nawigacji), "host" (nadpisanie metody bazowej, np. OnLoaded, albo odbiorca
            // wiadomości Messenger.Register) albo "komenda:XCommand" (getter komendy i jego lambdy,
            // XCommand = new DelegateCommand(M)), osiągnięta, gdy ta komenda jest.
            var wolane = new Dictionary<(string, string), HashSet<string>>();
            // Keys use the open generic type name, for example Name`3, so that they match the
            // model chain built with GetGenericTypeDefinition below.
            void Dodaj(MethodReference r, string kto)
            {
                var klucz = (r.DeclaringType.GetElementType().FullName.Replace('/', '+'), r.Name);
                if (!wolane.TryGetValue(klucz, out var lista)) wolane[klucz] = lista = new HashSet<string>();
                lista.Add(kto);
            }
            using (var modul = ModuleDefinition.ReadModule(Desktop2.Location))
            {
                var metody = modul.GetTypes().SelectMany(t => t.Methods).Where(m => m.HasBody).ToList();
                var lambdy = new Dictionary<MethodDefinition, string>();
                foreach (var metoda in metody)
                    foreach (var i in metoda.Body.Instructions.Where(i => i.OpCode == OpCodes.Ldftn))
                    {
                        var cel = i.Next;
                        while (cel?.OpCode == OpCodes.Newobj) cel = cel.Next;
                        string nazwa = (cel?.Operand as MemberReference)?.Name ?? "";
                        var komenda = Regex.Match(nazwa, @"^(?:set_|_)(\w+Command)$");
                        // A delegate passed to NavAction counts as navigation, and one passed to
                        // Register counts as the host. One stored in an XCommand property setter
                        // or its _XCommand backing field counts as that command. Anything else is
                        // ignored.
                        string kto = nazwa == "set_NavAction" ? "NavAction" : nazwa == "Register" ? "host" : komenda.Success ? "komenda:" + komenda.Groups[1].Value : null;
                        if (kto == null) continue;
                        var r = (MethodReference)i.Operand;
                        // Compiler-generated lambdas (names starting with "<") carry their kind
                        // over to their own calls in the second pass. Named methods are recorded
                        // directly.
                        if (r.Name.StartsWith("<")) lambdy.TryAdd(r.Resolve(), kto);
                        else Dodaj(r, kto);
                    }
                foreach (var metoda in metody)
                {
                    var klasa = metoda.DeclaringType;
                    while (klasa.DeclaringType != null) klasa = klasa.DeclaringType;
                    var getter = Regex.Match(metoda.Name, @"^<?get_(\w+Command)\b");
                    // The caller's kind comes from the first matching rule. A lambda keeps the
                    // kind found above. A command getter, including its lambdas, is that command.
                    // An override is called by the host. Anything else counts as its outermost
                    // class.
                    string kto = lambdy.TryGetValue(metoda, out var l) ? l : getter.Success ? "komenda:" + getter.Groups[1].Value
                        : metoda.IsVirtual && !metoda.IsNewSlot ? "host" : klasa.FullName;
                    foreach (var i in metoda.Body.Instructions)
                        if (i.Operand is MethodReference r && i.OpCode.Code is Code.Call or Code.Callvirt)
                            Dodaj(r, kto);
                }
            }
            var bledy = new List<string>();
            // Only views with their own model. Open generic models are skipped because no POCO
            // type can be generated for them.
            foreach (var w in WczytajWidoki().Values.Where(w => w.WlasnyModel && !w.Model.ContainsGenericParameters))
            {
                var model = new List<string>();
                // The model's own type and all its base types, as generic definitions, matching
                // the keys built in Dodaj.
                for (var t = w.Model; t != null; t = t.BaseType)
                    model.Add((t.IsGenericType ? t.GetGenericTypeDefinition() : t).FullName);
                // The DevExpress POCO type includes the XCommand properties generated from public
                // methods alongside declared ICommand properties.
                var komendy = DevExpress.Mvvm.POCO.ViewModelSource.GetPOCOType(w.Model).GetProperties()
                    .Where(p => typeof(System.Windows.Input.ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name).ToList();
                // A command is reached in any of three ways. The view or its code names XCommand
                // or calls .X(. The main view lists X in OtwieraneModulem. Or X or get_XCommand is
                // called from outside the model chain. A caller of kind "komenda:Y" counts only if
                // Y is another command that is itself reached. The recursion is cut off once the
                // depth passes 2, so cycles between commands end.
                bool Osiagnieta(string komenda, int glebokosc)
                {
                    // Removes "Command" (7 characters): "SaveCommand" becomes "Save".
                    string metoda = komenda[..^7];
                    return Regex.IsMatch(w.Tekst, $@"\b{komenda}\b|\.{metoda}\(") || w.Nazwa == "FakturaDBContextView" && OtwieraneModulem.Contains(metoda)
                        || model.Any(t => new[] { metoda, "get_" + komenda }.Any(n => wolane.TryGetValue((t, n), out var kto) && kto.Any(k => !model.Contains(k)
                            && !(k.StartsWith("komenda:") && (k == "komenda:" + komenda || glebokosc > 2 || !Osiagnieta(k[8..], glebokosc + 1))))));
                }
                foreach (string komenda in komendy)
                {
                    // Commands declared outside Desktop2, such as those of library base classes,
                    // are not checked.
                    var deklaracja = w.Model.GetProperty(komenda)?.DeclaringType ?? w.Model.GetMethods().FirstOrDefault(m => m.Name == komenda[..^7])?.DeclaringType;
                    if (deklaracja?.Assembly == Desktop2 && !Osiagnieta(komenda, 0))
                        bledy.Add($"{w.Nazwa}: {w.Model.Name}.{komenda}");
                }
            }
            Assert.True(bledy.Count == 0, bledy.Count + " błędów:\n" + string.Join("\n", bledy.OrderBy(b => b)));
        }

        /// <summary>Kwota faktury zaliczkowej (DokumentCollectionViewModel pyta o nią KwotaZaliczkiDialogService) ma pole w oknie.</summary>
        [Fact]
        public void Okno_kwoty_zaliczki_wiaze_kwote()
        {
            // The indexer throws if no view with this class name exists.
            var w = WczytajWidoki()["KwotaZaliczkiDialogView"];
            Assert.Equal(typeof(KwotaZaliczkiDialogViewModel), w.Model);
            Assert.Contains("Kwota", Wiazania(w.Korzen, true).Select(Sciezka));
        }

        /// <summary>
        /// Wyniki i wybory, które model widoku oblicza dla użytkownika (zgłasza je po obliczeniu albo zmianie),
        /// widok pokazuje albo daje ustawić: każda ścieżka ma wiązanie w zasięgu korzenia widoku.
        /// </summary>
        [Fact]
        public void Wyniki_modelu_sa_pokazane_w_widoku()
        {
            var pokazywane = new Dictionary<string, string[]>
            {
                ["FakturaDBContextView"] = new[] { "ZrodloDanychCaption", "ZrodloDanychToolTip", "PodatnikName", "LicenseStatusText", "LicenseStatusBrush",
                    "PasekStanuNetto", "PasekStanuBrutto", "PasekStanuSumyWidoczne", "PasekStanuMagazyn", "PasekStanuMagazynWidoczny", "CopyrightCaption", "AktualnaFlaga" },
                ["DokumentView"] = new[] { "DataZakonczeniaLabel", "SposobRozliczeniaLabel", "DokumentNaglowek", "KwotaSlownie" },
                ["DokumentCollectionView"] = new[] { "WidocznoscParagonNaFakture", "WidocznoscProformaNaFakture", "WidocznoscOfertaKonwersje", "WidocznoscZamowienie",
                    "WidocznoscZamowienieFakturaZakupu", "WidocznoscZamowieniePozostale", "WidocznoscNotaKorygujaca", "DostepneWezwania", "WidocznoscDrukujWZKP",
                    "WidocznoscDrukujPZ", "KSeFSelectedOnly" },
                ["DokumentMagView"] = new[] { "KotrahentName", "KotrahentAdres", "KotrahentCityCode", "KotrahentNIP", "isRWVisible", "Entity.DataPobrania", "Entity.DataZwrotu" },
                ["DokumentKasowyCollectionView"] = new[] { "RaportyKasowe", "SelectedRaportKasowy" },
                ["PodatnikView"] = new[] { "MamLogo", "LogoRozdzielczoscWybor" },
                ["TowarView"] = new[] { "CNEnabled", "IsTowarRodzaj", "Entity.EwidencjaStanu" },
                ["TowarCollectionView"] = new[] { "DostepneZdjecie" },
                ["DokumentMagCollectionView"] = new[] { "WidocznoscWZnaFakture", "WidocznoscPZnaFakture" },
                ["StatystykiView"] = new[] { "NaglowekZestawienia", "DokumentowBezKursu" },
            };
            var widoki = WczytajWidoki();
            var bledy = new List<string>();
            foreach (var (nazwa, sciezki) in pokazywane)
            {
                var w = widoki[nazwa];
                // Takes the whole dotted path after {Binding or Path=, so "Entity.DataPobrania" is
                // compared in full. A binding that starts with another setting yields "".
                var wiazania = Wiazania(w.Korzen, true).Select(b => Regex.Match(b, @"^\{Binding\s+(?:Path=)?([\w.]+)").Groups[1].Value).ToHashSet();
                bledy.AddRange(sciezki.Where(s => !wiazania.Contains(s)).Select(s => $"{nazwa}: {w.Model?.Name} {s} bez wiązania"));
            }
            Assert.True(bledy.Count == 0, bledy.Count + " błędów:\n" + string.Join("\n", bledy));
        }

        /// <summary>Nazwa usługi dialogowej, którą instrukcja pobiera (GetService/GetRequiredService albo getter takiej właściwości).</summary>
        private static string Usluga(Instruction i)
        {
            // GetService<IDialogService>("name"): the name is the literal pushed just before.
            // Without a literal, the unnamed service "" is meant.
            if (i.Operand is GenericInstanceMethod g && g.Name is "GetService" or "GetRequiredService" && g.GenericArguments[0].Name == "IDialogService")
                return i.Previous.OpCode == OpCodes.Ldstr ? (string)i.Previous.Operand : "";
            // A property getter returning IDialogService is resolved and its body searched the
            // same way. Getters that Cecil cannot resolve give null.
            if (i.Operand is MethodReference r && r.Name.StartsWith("get_") && r.ReturnType.Name == "IDialogService" && r.Resolve()?.Body is { } cialo)
                return cialo.Instructions.Select(Usluga).FirstOrDefault(n => n != null);
            return null;
        }

        private static Dictionary<string, Widok> WczytajWidoki()
        {
            // Views are read from the source tree, not from the build output.
            string zrodla = Path.Combine(KatalogRepozytorium(), "003_Desktop2", "src");
            return Directory.GetFiles(zrodla, "*.xaml", SearchOption.AllDirectories)
                .Select(p => (Plik: p, Korzen: XDocument.Load(p).Root))
                .Where(x => x.Korzen.Attribute(X + "Class") != null && x.Korzen.Name.LocalName != "Application")
                .Select(x => Wczytaj(x.Plik, x.Korzen))
                .ToDictionary(w => w.Nazwa);
        }

        private static Widok Wczytaj(string plik, XElement korzen)
        {
            // Code-behind is appended so that references to commands in .xaml.cs count as use.
            string tekst = File.ReadAllText(plik) + (File.Exists(plik + ".cs") ? File.ReadAllText(plik + ".cs") : "");
            var wlasny = korzen.Attribute("DataContext");
            // The runtime DataContext wins over d:DataContext; the root's DataContext presence
            // alone decides WlasnyModel.
            string model = wlasny?.Value ?? korzen.Attribute(D + "DataContext")?.Value;
            Type typ = null;
            if (model != null)
            {
                // Extracts the namespace prefix and type name from ViewModelSource or
                // DesignInstance markup. Any other form fails the test with the file path.
                var m = Regex.Match(model, @"(?:ViewModelSource|DesignInstance)\s+(?:Type=)?(?:\{x:Type\s+)?(\w+):(\w+)");
                Assert.True(m.Success, plik + ": DataContext " + model);
                // An xmlns of the form "clr-namespace:NS;assembly=Asm" splits into the namespace
                // and the assembly part.
                string[] ns = korzen.GetNamespaceOfPrefix(m.Groups[1].Value).NamespaceName.Split(';');
                string nazwa = ns[0].Substring("clr-namespace:".Length) + "." + m.Groups[2].Value;
                // Typ ogólny (PeekCollectionViewModel`4) widok podaje bez liczby parametrów.
                typ = ns.Length > 1 ? Type.GetType(nazwa + ", " + ns[1].Split('=')[1], true)
                    : Desktop2.GetType(nazwa) ?? Desktop2.GetTypes().Single(t => !t.IsNested && t.FullName.StartsWith(nazwa + "`"));
            }
            // "Desktop2.Views.DokumentView" gives "DokumentView".
            return new Widok(((string)korzen.Attribute(X + "Class")).Split('.').Last(), korzen, tekst, typ, wlasny != null);
        }

        /// <summary>Wiązania w zasięgu korzenia: bez szablonów i stylów, bez poddrzew z własnym DataContext.</summary>
        private static IEnumerable<string> Wiazania(XElement e, bool korzen)
        {
            // Yields this element's own binding attributes, except those named Binding or
            // DisplayMemberBinding. This happens before the DataContext check, so the DataContext
            // binding itself is included.
            foreach (var a in e.Attributes().Where(a => a.Value.StartsWith("{Binding") && a.Name.LocalName is not ("Binding" or "DisplayMemberBinding")))
                yield return a.Value;
            // The root is exempt, since its DataContext is the model being checked against.
            if (!korzen && (e.Attribute("DataContext") != null || e.Attribute(D + "DataContext") != null))
                yield break;
            // Children that are templates or styles are skipped along with their whole subtree.
            foreach (var dziecko in e.Elements().Where(d => !Szablony.Contains(d.Name.LocalName)))
                foreach (string w in Wiazania(dziecko, false))
                    yield return w;
        }

        /// <summary>Pierwszy człon ścieżki wiązania; null dla Source/ElementName/RelativeSource i samego DataContext.</summary>
        private static string Sciezka(string wiazanie)
        {
            // Strips "{Binding" (8 characters) and the closing brace. Commas inside nested braces,
            // such as Converter={StaticResource X}, do not split parts because the brace depth is
            // tracked.
            string tresc = wiazanie.Substring(8, wiazanie.Length - 9);
            var czesci = new List<string>();
            int glebokosc = 0, start = 0;
            for (int i = 0; i <= tresc.Length; i++)
                if (i == tresc.Length || (tresc[i] == ',' && glebokosc == 0)) { czesci.Add(tresc[start..i].Trim()); start = i + 1; }
                else if (tresc[i] == '{') glebokosc++;
                else if (tresc[i] == '}') glebokosc--;
            if (czesci.Any(c => Regex.IsMatch(c, @"^(Source|ElementName|RelativeSource)\s*=")))
                return null;
            // The first positional part, or else Path=. For example, "{Binding Path=Entity.Nazwa,
            // Mode=TwoWay}" gives "Entity.Nazwa" and then "Entity". A bare "{Binding}" gives null.
            string sciezka = czesci.FirstOrDefault(c => c.Length > 0 && !c.Contains('=')) ?? czesci.FirstOrDefault(c => c.StartsWith("Path="))?.Substring(5);
            string nazwa = Regex.Match(sciezka ?? "", @"^\w+").Value;
            return nazwa.Length > 0 ? nazwa : null;
        }

        private static bool Ma(Type model, string nazwa)
        {
            // A name matches a public property. Failing that, an XCommand matches a public method
            // X with at most one parameter that returns void or a Task, the shape from which the
            // POCO model generates commands.
            return model.GetProperties().Any(p => p.Name == nazwa)
                || nazwa.EndsWith("Command") && model.GetMethods().Any(m => m.Name == nazwa[..^7] && m.GetParameters().Length <= 1
                    && (m.ReturnType == typeof(void) || typeof(Task).IsAssignableFrom(m.ReturnType)));
        }

        private static string KatalogRepozytorium()
        {
            // Climbs from the test output folder to the first folder that contains 003_Desktop2.
            var katalog = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(katalog.FullName, "003_Desktop2")))
                katalog = katalog.Parent;
            return katalog.FullName;
        }
    }
}
