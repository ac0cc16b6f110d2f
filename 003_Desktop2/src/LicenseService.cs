using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Desktop2.Helpers;

namespace Desktop2
{
    /// <summary>
    /// Status licencji.
    /// </summary>
    public enum LicenseStatusEnum
    {
        Demo,
        Active,
        Deactive
    }

    /// <summary>
    /// Bieżąca licencja programu.
    /// </summary>
    public class LicenseInfo
    {
        /// <summary>
        /// A new instance (and a copy or answer without a status) counts as no licence.
        /// </summary>
        public LicenseStatusEnum Status { get; set; } = LicenseStatusEnum.Deactive;

        /// <summary>NIP firmy posiadaczki licencji.</summary>
        public string NIP { get; set; }

        /// <summary>Adres e-mail posiadacza licencji.</summary>
        public string Email { get; set; }

        /// <summary>Numer licencji.</summary>
        public string NumerLicencji { get; set; }

        /// <summary>Nazwa firmy posiadaczki licencji.</summary>
        public string NazwaWlasciciela { get; set; }

        /// <summary>Kategoria produktu.</summary>
        public string ProduktKategoria { get; set; }

        /// <summary>Data aktywacji licencji.</summary>
        public DateTime? DataAktywacji { get; set; }

        /// <summary>Data wygaśnięcia licencji.</summary>
        public DateTime? DataWygasniecia { get; set; }

        /// <summary>
        /// Days left on DataSprawdzenia; the saved copy counts them down from that date.
        /// </summary>
        public int DniDoKoncaDemo { get; set; } = 31;

        /// <summary>Data, od której liczą się DniDoKoncaDemo (pierwszy start albo ostatnia odpowiedź serwera).</summary>
        public DateTime? DataSprawdzenia { get; set; }

        /// <summary>
        /// Each flag tests one enum value, so exactly one of the three is true.
        /// </summary>
        public bool IsDemo => Status == LicenseStatusEnum.Demo;
        public bool IsActive => Status == LicenseStatusEnum.Active;
        /// <summary>
        /// Expired is the name used for the Deactive state.
        /// </summary>
        public bool IsExpired => Status == LicenseStatusEnum.Deactive;
    }

    /// <summary>
    /// Licencja programu: stan z serwera licencji (adres w ustawieniu SerwerLicencjiUrl) i jego
    /// kopia w folderze licencji (AppDataPaths.LicenseFolder, licencja.dat). Rejestracja i
    /// sprawdzenie wysyłają NIP (i e-mail) metodą POST jako JSON; serwer odpowiada stanem licencji
    /// (status Demo / Active / Deactive, dni do końca okresu próbnego, dane właściciela).
    /// Aktywną licencję daje wyłącznie odpowiedź serwera w bieżącym uruchomieniu — zapisana kopia
    /// służy do zapamiętania NIP i danych, a jej status „Active” nie jest brany pod uwagę. Odmowa
    /// serwera (odpowiedź inna niż sukces) to licencja Deactive; kopia (gdy serwer nie odpowiada)
    /// daje co najwyżej demo, odliczane od zapisanej daty.
    /// </summary>
    public class LicenseService
    {
        private const string NazwaPliku = "licencja.dat";
        private const string AdresRejestracji = "licencja/rejestracja";
        private const string AdresSprawdzenia = "licencja/sprawdz";
        private static readonly TimeSpan LimitCzasu = TimeSpan.FromSeconds(10);

        private static readonly JsonSerializerOptions OpcjeJson = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() }
        };

        private static readonly Lazy<LicenseService> _instance = new Lazy<LicenseService>(() => new LicenseService());

        public static LicenseService Instance => _instance.Value;

        /// <summary>Licencja bieżąca; przed sprawdzeniem — brak licencji, bez NIP.</summary>
        public LicenseInfo CurrentLicense { get; private set; } = new LicenseInfo();

        /// <summary>Opis ostatniego nieudanego połączenia z serwerem licencji (null po udanym).</summary>
        public string LastOnlineError { get; private set; }

        private static string SciezkaPliku => Path.Combine(AppDataPaths.LicenseFolder, NazwaPliku);

        /// <summary>
        /// Licencja z zapisanej kopii, bez łączenia z serwerem (ekran startowy przed
        /// inicjalizacją bazy); brak kopii daje null.
        /// </summary>
        public LicenseInfo GetCachedLicenseForStartup()
        {
            return WczytajKopie();
        }

        /// <summary>
        /// Sprawdzenie licencji przy starcie: bez zapisanego NIP — licencja demo bez NIP (program
        /// pokazuje rejestrację), od pierwszego startu; z NIP — stan z serwera, a gdy serwer nie
        /// odpowiada, zapisana kopia.
        /// </summary>
        public LicenseInfo CheckLicense()
        {
            LicenseInfo zapisana = WczytajKopie();
            if (zapisana == null)
                ZapiszKopie(zapisana = new LicenseInfo { Status = LicenseStatusEnum.Demo, DataSprawdzenia = DateTime.Today });
            if (string.IsNullOrEmpty(zapisana.NIP))
            {
                CurrentLicense = zapisana;
                return CurrentLicense;
            }

            LicenseInfo zSerwera = ZapytajSerwer(AdresSprawdzenia, zapisana.NIP, zapisana.Email);
            if (zSerwera == null)
            {
                CurrentLicense = zapisana;
                return CurrentLicense;
            }

            UzupelnijZ(zSerwera, zapisana.NIP, zapisana.Email, zapisana.NazwaWlasciciela);
            ZapiszKopie(zSerwera);
            CurrentLicense = zSerwera;
            return CurrentLicense;
        }

        /// <summary>
        /// Rejestracja programu na NIP (i e-mail). Null, gdy serwer nie odpowiedział (szczegóły
        /// w LastOnlineError); odmowa serwera daje licencję Deactive.
        /// </summary>
        public LicenseInfo RegisterOnline(string nip, string email)
        {
            LicenseInfo zSerwera = ZapytajSerwer(AdresRejestracji, nip, email);
            if (zSerwera == null)
                return null;

            UzupelnijZ(zSerwera, nip, email, CurrentLicense.NazwaWlasciciela);
            ZapiszKopie(zSerwera);
            CurrentLicense = zSerwera;
            return CurrentLicense;
        }

        /// <summary>Nazwa właściciela (np. z GUS) w bieżącej licencji i jej kopii.</summary>
        public void UpdateOwnerName(string nazwa)
        {
            CurrentLicense.NazwaWlasciciela = nazwa;
            ZapiszKopie(CurrentLicense);
        }

        private static void UzupelnijZ(LicenseInfo licencja, string nip, string email, string wlasciciel)
        {
            licencja.DataSprawdzenia = DateTime.Today;
            if (string.IsNullOrEmpty(licencja.NIP)) licencja.NIP = nip;
            if (string.IsNullOrEmpty(licencja.Email)) licencja.Email = email;
            if (string.IsNullOrEmpty(licencja.NazwaWlasciciela)) licencja.NazwaWlasciciela = wlasciciel;
        }

        private LicenseInfo ZapytajSerwer(string sciezka, string nip, string email)
        {
            try
            {
                string adres = Properties.Settings.Default.SerwerLicencjiUrl ?? string.Empty;
                if (!adres.EndsWith("/"))
                    adres += "/";
                Uri uri = new Uri(new Uri(adres), sciezka);
                string zadanie = JsonSerializer.Serialize(new { nip, email, produkt = GlobalVar.NazwaEdycji }, OpcjeJson);

                // Wywołujący są synchroniczni (start programu, kreator rejestracji).
                return Task.Run(async () =>
                {
                    using (HttpClient klient = new HttpClient { Timeout = LimitCzasu })
                    using (StringContent tresc = new StringContent(zadanie, Encoding.UTF8, "application/json"))
                    using (HttpResponseMessage odpowiedz = await klient.PostAsync(uri, tresc).ConfigureAwait(false))
                    {
                        string json = await odpowiedz.Content.ReadAsStringAsync().ConfigureAwait(false);
                        if (!odpowiedz.IsSuccessStatusCode)
                        {
                            LastOnlineError = "Serwer licencji: " + (int)odpowiedz.StatusCode + " " + odpowiedz.ReasonPhrase
                                + (string.IsNullOrWhiteSpace(json) ? "" : " - " + json);
                            return new LicenseInfo { DniDoKoncaDemo = 0 };   // odmowa serwera
                        }

                        LicenseInfo licencja = JsonSerializer.Deserialize<LicenseInfo>(json, OpcjeJson);
                        if (licencja == null)
                        {
                            LastOnlineError = "Serwer licencji: pusta odpowiedź.";
                            return null;
                        }
                        LastOnlineError = null;
                        return licencja;
                    }
                }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                LastOnlineError = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Kopia licencji z pliku; status „Active” z pliku nie jest przyjmowany (liczy się jako demo).
        /// Dni demo (najwyżej 31) liczą się od DataSprawdzenia kopii (bez daty albo z datą z przyszłości:
        /// 0); po nich licencja jest Deactive, tak jak z kopii, której nie da się odczytać.
        /// </summary>
        private static LicenseInfo WczytajKopie()
        {
            try
            {
                if (!File.Exists(SciezkaPliku))
                    return null;
                LicenseInfo licencja = JsonSerializer.Deserialize<LicenseInfo>(File.ReadAllText(SciezkaPliku, Encoding.UTF8), OpcjeJson);
                if (licencja != null && licencja.Status == LicenseStatusEnum.Active)
                    licencja.Status = LicenseStatusEnum.Demo;
                if (licencja != null && licencja.IsDemo)
                {
                    int minelo = licencja.DataSprawdzenia.HasValue ? (DateTime.Today - licencja.DataSprawdzenia.Value.Date).Days : -1;
                    licencja.DniDoKoncaDemo = minelo < 0 ? 0 : Math.Max(0, Math.Min(31, licencja.DniDoKoncaDemo) - minelo);
                    licencja.DataSprawdzenia = DateTime.Today;
                    if (licencja.DniDoKoncaDemo == 0)
                        licencja.Status = LicenseStatusEnum.Deactive;
                }
                return licencja;
            }
            catch (Exception)
            {
                return new LicenseInfo { DniDoKoncaDemo = 0 };
            }
        }

        private static void ZapiszKopie(LicenseInfo licencja)
        {
            try
            {
                Directory.CreateDirectory(AppDataPaths.LicenseFolder);
                File.WriteAllText(SciezkaPliku, JsonSerializer.Serialize(licencja, OpcjeJson), new UTF8Encoding(false));
            }
            catch (Exception)
            {
                // Brak zapisu kopii nie zmienia licencji bieżącej.
            }
        }
    }
}
