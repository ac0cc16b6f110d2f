namespace Desktop2.Properties;

public partial class Resources {

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Prędkość (baud):.
    /// </summary>
    public static string LblPredkoscBaud {
        get {
            return ResourceManager.GetString("LblPredkoscBaud", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nazwa grupy:.
    /// </summary>
    public static string LblNazwaGrupy {
        get {
            return ResourceManager.GetString("LblNazwaGrupy", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kwota zobowiązania:.
    /// </summary>
    public static string LblKwotaZobowiazania {
        get {
            return ResourceManager.GetString("LblKwotaZobowiazania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Do zapłaty:.
    /// </summary>
    public static string LblDoZaplaty {
        get {
            return ResourceManager.GetString("LblDoZaplaty", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rodzaj zobowiązania:.
    /// </summary>
    public static string LblRodzajZobowiazania {
        get {
            return ResourceManager.GetString("LblRodzajZobowiazania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Termin płatności zobowiązania:.
    /// </summary>
    public static string LblTerminPlatnosciZobowiazania {
        get {
            return ResourceManager.GetString("LblTerminPlatnosciZobowiazania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Dzień uregulowania płatności:.
    /// </summary>
    public static string LblDzienUregulowaniaPlatnosci {
        get {
            return ResourceManager.GetString("LblDzienUregulowaniaPlatnosci", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Odsetki od należności:.
    /// </summary>
    public static string LblOdsetkiOdNaleznosci {
        get {
            return ResourceManager.GetString("LblOdsetkiOdNaleznosci", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wybierz samochód:.
    /// </summary>
    public static string LblWybierzSamochod {
        get {
            return ResourceManager.GetString("LblWybierzSamochod", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nazwa kosztu:.
    /// </summary>
    public static string LblNazwaKosztu {
        get {
            return ResourceManager.GetString("LblNazwaKosztu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Dostawca / Sprzedawca:.
    /// </summary>
    public static string LblDostawcaSprzedawca {
        get {
            return ResourceManager.GetString("LblDostawcaSprzedawca", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nazwa i nr. dokumentu:.
    /// </summary>
    public static string LblNazwaNrDokumentu {
        get {
            return ResourceManager.GetString("LblNazwaNrDokumentu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kwota wydatku:.
    /// </summary>
    public static string LblKwotaWydatku {
        get {
            return ResourceManager.GetString("LblKwotaWydatku", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Trasa:.
    /// </summary>
    public static string LblTrasaNazwa {
        get {
            return ResourceManager.GetString("LblTrasaNazwa", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wyjazd:.
    /// </summary>
    public static string LblWyjazd {
        get {
            return ResourceManager.GetString("LblWyjazd", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Miejsce docelowe:.
    /// </summary>
    public static string LblMiejsceDocelowe {
        get {
            return ResourceManager.GetString("LblMiejsceDocelowe", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Dystans:.
    /// </summary>
    public static string LblDystans {
        get {
            return ResourceManager.GetString("LblDystans", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Stawka:.
    /// </summary>
    public static string LblStawka {
        get {
            return ResourceManager.GetString("LblStawka", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Koszt:.
    /// </summary>
    public static string LblKoszt {
        get {
            return ResourceManager.GetString("LblKoszt", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Cel:.
    /// </summary>
    public static string LblCel {
        get {
            return ResourceManager.GetString("LblCel", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Opis w przepisach podatkowych:.
    /// </summary>
    public static string LblOpisPodatkowy {
        get {
            return ResourceManager.GetString("LblOpisPodatkowy", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nazwa na liście (inicjały):.
    /// </summary>
    public static string LblNazwaNaLiscie {
        get {
            return ResourceManager.GetString("LblNazwaNaLiscie", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nr. rejestracyjny:.
    /// </summary>
    public static string LblNumerRejestracyjny {
        get {
            return ResourceManager.GetString("LblNumerRejestracyjny", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Data rejestracji:.
    /// </summary>
    public static string LblDataRejestracji {
        get {
            return ResourceManager.GetString("LblDataRejestracji", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Marka i model:.
    /// </summary>
    public static string LblMarkaIModel {
        get {
            return ResourceManager.GetString("LblMarkaIModel", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Numer VIN:.
    /// </summary>
    public static string LblNumerVIN {
        get {
            return ResourceManager.GetString("LblNumerVIN", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Numer silnika:.
    /// </summary>
    public static string LblNumerSilnika {
        get {
            return ResourceManager.GetString("LblNumerSilnika", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Firma:.
    /// </summary>
    public static string LblFirma {
        get {
            return ResourceManager.GetString("LblFirma", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Imię i nazwisko:.
    /// </summary>
    public static string LblImieINazwisko {
        get {
            return ResourceManager.GetString("LblImieINazwisko", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kod pocztowy:.
    /// </summary>
    public static string LblKodPocztowy {
        get {
            return ResourceManager.GetString("LblKodPocztowy", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do E-Mail:.
    /// </summary>
    public static string LblEMail {
        get {
            return ResourceManager.GetString("LblEMail", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Komórka:.
    /// </summary>
    public static string LblKomorka {
        get {
            return ResourceManager.GetString("LblKomorka", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Fax:.
    /// </summary>
    public static string LblFax {
        get {
            return ResourceManager.GetString("LblFax", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pojemność silnika:.
    /// </summary>
    public static string LblPojemnoscSilnika {
        get {
            return ResourceManager.GetString("LblPojemnoscSilnika", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Stawka kilometrówki:.
    /// </summary>
    public static string LblStawkaKilometrowki {
        get {
            return ResourceManager.GetString("LblStawkaKilometrowki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ile osób:.
    /// </summary>
    public static string LblIleOsob {
        get {
            return ResourceManager.GetString("LblIleOsob", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ładowność:.
    /// </summary>
    public static string LblLadownosc {
        get {
            return ResourceManager.GetString("LblLadownosc", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Badanie techniczne do:.
    /// </summary>
    public static string LblBadanieTechniczneDo {
        get {
            return ResourceManager.GetString("LblBadanieTechniczneDo", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ubezpieczenie do:.
    /// </summary>
    public static string LblUbezpieczenieDo {
        get {
            return ResourceManager.GetString("LblUbezpieczenieDo", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Suma gwarancyjna polisy AC:.
    /// </summary>
    public static string LblSumaPolisyAC {
        get {
            return ResourceManager.GetString("LblSumaPolisyAC", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Stan licznika:.
    /// </summary>
    public static string LblStanLicznika {
        get {
            return ResourceManager.GetString("LblStanLicznika", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Z dnia:.
    /// </summary>
    public static string LblZDnia {
        get {
            return ResourceManager.GetString("LblZDnia", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Przegląd co [km]:.
    /// </summary>
    public static string LblPrzegladCoKm {
        get {
            return ResourceManager.GetString("LblPrzegladCoKm", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do lub.
    /// </summary>
    public static string LblLub {
        get {
            return ResourceManager.GetString("LblLub", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ostatni przegląd:.
    /// </summary>
    public static string LblOstatniPrzeglad {
        get {
            return ResourceManager.GetString("LblOstatniPrzeglad", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Następny do:.
    /// </summary>
    public static string LblNastepnyDo {
        get {
            return ResourceManager.GetString("LblNastepnyDo", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Folder plikow fakt JPK_FKT:.
    /// </summary>
    public static string LblFolderPlikowFKT {
        get {
            return ResourceManager.GetString("LblFolderPlikowFKT", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Styl programu:.
    /// </summary>
    public static string LblStylProgramu {
        get {
            return ResourceManager.GetString("LblStylProgramu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Font:.
    /// </summary>
    public static string LblFontAplikacji {
        get {
            return ResourceManager.GetString("LblFontAplikacji", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rozmiar:.
    /// </summary>
    public static string LblRozmiar {
        get {
            return ResourceManager.GetString("LblRozmiar", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Adres E-mail:.
    /// </summary>
    public static string LblAdresEMail {
        get {
            return ResourceManager.GetString("LblAdresEMail", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Serwer SMTP:.
    /// </summary>
    public static string LblSerwerSMTP {
        get {
            return ResourceManager.GetString("LblSerwerSMTP", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Port SMTP:.
    /// </summary>
    public static string LblPortSMTP {
        get {
            return ResourceManager.GetString("LblPortSMTP", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Login SMTP:.
    /// </summary>
    public static string LblLoginSMTP {
        get {
            return ResourceManager.GetString("LblLoginSMTP", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Hasło SMTP:.
    /// </summary>
    public static string LblHasloSMTP {
        get {
            return ResourceManager.GetString("LblHasloSMTP", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Najpierw zapisz ustawienia (Nadawca + SMTP)..
    /// </summary>
    public static string EmailService_BrakKonfiguracji {
        get {
            return ResourceManager.GetString("EmailService_BrakKonfiguracji", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ustaw serwer SMTP pod adres i Port 587 (Auto/TLS). Port 465 (wymuszony SSL) jest niedostępny – MailKit nie oferuje delikatnego SSL.
    ///.
    /// </summary>
    public static string EmailService_Ssl465Niedostepne {
        get {
            return ResourceManager.GetString("EmailService_Ssl465Niedostepne", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Brak adresu odbiorcy..
    /// </summary>
    public static string EmailService_BrakOdbiorcy {
        get {
            return ResourceManager.GetString("EmailService_BrakOdbiorcy", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Błąd wysyłki: {0}.
    /// </summary>
    public static string EmailService_BladWysylki {
        get {
            return ResourceManager.GetString("EmailService_BladWysylki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Test połączenia.
    /// </summary>
    public static string EmailService_TestTemat {
        get {
            return ResourceManager.GetString("EmailService_TestTemat", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Testowa wiadomość wysłana z aplikacji (moduł pocztowy). Jeśli ją widzisz – ustawienia SMTP są poprawne..
    /// </summary>
    public static string EmailService_TestTresc {
        get {
            return ResourceManager.GetString("EmailService_TestTresc", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Zapisano do: {0}.
    /// </summary>
    public static string EmailService_ZalacznikZapisano {
        get {
            return ResourceManager.GetString("EmailService_ZalacznikZapisano", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Błąd klienta pocztowego: {0}.
    /// </summary>
    public static string EmailService_BladKlientaPocztowego {
        get {
            return ResourceManager.GetString("EmailService_BladKlientaPocztowego", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Serwer wymaga TLS, ale nie obsługuje go (często na Windows 7 / .NET Framework 4.6). Użyj programu pocztowego (Outlook/Thunderbird) lub nowszego .NET..
    /// </summary>
    public static string EmailService_SerwerWymagaTls {
        get {
            return ResourceManager.GetString("EmailService_SerwerWymagaTls", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do – własna –.
    /// </summary>
    public static string EmailService_PresetWlasna {
        get {
            return ResourceManager.GetString("EmailService_PresetWlasna", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Brak szyfrowania (nie zalecane).
    /// </summary>
    public static string EmailService_SzyfrowanieBrak {
        get {
            return ResourceManager.GetString("EmailService_SzyfrowanieBrak", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do SSL/TLS.
    /// </summary>
    public static string EmailService_SzyfrowanieSsl {
        get {
            return ResourceManager.GetString("EmailService_SzyfrowanieSsl", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do STARTTLS (zalecane).
    /// </summary>
    public static string EmailService_SzyfrowanieTls {
        get {
            return ResourceManager.GetString("EmailService_SzyfrowanieTls", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Sposób wysyłki:.
    /// </summary>
    public static string KonfInternet_SposobWysylki {
        get {
            return ResourceManager.GetString("KonfInternet_SposobWysylki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wbudowany moduł e-mail.
    /// </summary>
    public static string KonfInternet_WbudowanyModul {
        get {
            return ResourceManager.GetString("KonfInternet_WbudowanyModul", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Domyślny program pocztowy (Outlook/Thunderbird).
    /// </summary>
    public static string KonfInternet_ProgramPocztowy {
        get {
            return ResourceManager.GetString("KonfInternet_ProgramPocztowy", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Konfiguracja:.
    /// </summary>
    public static string LblKonfiguracja {
        get {
            return ResourceManager.GetString("LblKonfiguracja", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nadawca:.
    /// </summary>
    public static string LblNadawcaNazwa {
        get {
            return ResourceManager.GetString("LblNadawcaNazwa", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do (domyślnie: nazwa firmy z Twoje dane).
    /// </summary>
    public static string KonfInternet_NadawcaNullText {
        get {
            return ResourceManager.GetString("KonfInternet_NadawcaNullText", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Szyfrowanie:.
    /// </summary>
    public static string LblSzyfrowanie {
        get {
            return ResourceManager.GetString("LblSzyfrowanie", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Test ustawień.
    /// </summary>
    public static string KonfInternet_TestUstawien {
        get {
            return ResourceManager.GetString("KonfInternet_TestUstawien", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Test połączenia zakończony sukcesem.
    /// </summary>
    public static string KonfInternet_TestOk {
        get {
            return ResourceManager.GetString("KonfInternet_TestOk", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Opcje wysyłki:.
    /// </summary>
    public static string KonfInternet_OpcjeWysylki {
        get {
            return ResourceManager.GetString("KonfInternet_OpcjeWysylki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do E-mail UDW:.
    /// </summary>
    public static string LblMailUDW {
        get {
            return ResourceManager.GetString("LblMailUDW", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wysyłaj tylko ze statusem faktur: Do wydruku, Drukowana, Wysłana.
    /// </summary>
    public static string KonfInternet_TylkoZFaktury {
        get {
            return ResourceManager.GetString("KonfInternet_TylkoZFaktury", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Włącz przypomnienia o przeterminowanych płatnościach.
    /// </summary>
    public static string KonfInternet_WlaczPrzypomnienia {
        get {
            return ResourceManager.GetString("KonfInternet_WlaczPrzypomnienia", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Dni do przeterminowania:.
    /// </summary>
    public static string KonfInternet_DniDoPrzeterminowania {
        get {
            return ResourceManager.GetString("KonfInternet_DniDoPrzeterminowania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Liczba kopii:.
    /// </summary>
    public static string LblLiczbaKopii15 {
        get {
            return ResourceManager.GetString("LblLiczbaKopii15", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Opis kopii:.
    /// </summary>
    public static string LblOpisKopii {
        get {
            return ResourceManager.GetString("LblOpisKopii", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Model drukarki:.
    /// </summary>
    public static string LblModelDrukarki {
        get {
            return ResourceManager.GetString("LblModelDrukarki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Szybkość (baud rate):.
    /// </summary>
    public static string LblSzybkoscBaudRate {
        get {
            return ResourceManager.GetString("LblSzybkoscBaudRate", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Format liczb na wydruku:.
    /// </summary>
    public static string LblFormatLiczbNaWydruku {
        get {
            return ResourceManager.GetString("LblFormatLiczbNaWydruku", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nazwa i numer konta:.
    /// </summary>
    public static string LblNazwaINumerKonta {
        get {
            return ResourceManager.GetString("LblNazwaINumerKonta", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Miejsce zapisu kopii:.
    /// </summary>
    public static string LblMiejsceZapisuKopii {
        get {
            return ResourceManager.GetString("LblMiejsceZapisuKopii", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ostatnia archiwizacja:.
    /// </summary>
    public static string LblOstatniaArchiwizacja {
        get {
            return ResourceManager.GetString("LblOstatniaArchiwizacja", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Miejsce przechowywania:.
    /// </summary>
    public static string LblMiejscePrzechowywania {
        get {
            return ResourceManager.GetString("LblMiejscePrzechowywania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nazwa grupy #2:.
    /// </summary>
    public static string LblNazwaGrupy2 {
        get {
            return ResourceManager.GetString("LblNazwaGrupy2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Data kontaktu:.
    /// </summary>
    public static string LblDataKontaktu {
        get {
            return ResourceManager.GetString("LblDataKontaktu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Osoba kontaktowa klienta:.
    /// </summary>
    public static string LblOsobaKontaktowaKlienta {
        get {
            return ResourceManager.GetString("LblOsobaKontaktowaKlienta", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nasza osoba kontaktowa:.
    /// </summary>
    public static string LblNaszaOsobaKontaktowa {
        get {
            return ResourceManager.GetString("LblNaszaOsobaKontaktowa", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Opis spotkania:.
    /// </summary>
    public static string LblOpisSpotkania {
        get {
            return ResourceManager.GetString("LblOpisSpotkania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Typ spotkania:.
    /// </summary>
    public static string LblTypSpotkania {
        get {
            return ResourceManager.GetString("LblTypSpotkania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Moduł służy do adresowania kopert C6, ID, L. Adres drukowany jest na kopercie F’GBI lub na plikach do naklejenia..
    /// </summary>
    public static string LblModulSluzyDoAdresowaniaKopertC6IDLAdresDrukowanyJestNaKop {
        get {
            return ResourceManager.GetString("LblModulSluzyDoAdresowaniaKopertC6IDLAdresDrukowanyJestNaKop", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rodzaj koperty:.
    /// </summary>
    public static string LblRodzajKoperty {
        get {
            return ResourceManager.GetString("LblRodzajKoperty", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rozmiar czcionki:.
    /// </summary>
    public static string LblRozmiarCzcionki {
        get {
            return ResourceManager.GetString("LblRozmiarCzcionki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do X:.
    /// </summary>
    public static string LblX {
        get {
            return ResourceManager.GetString("LblX", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Y:.
    /// </summary>
    public static string LblY {
        get {
            return ResourceManager.GetString("LblY", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Moduł służy do adresowania kopert DL(M65) z okienkami (Kartka formatu A4 z trzema zagięciami). Adres drukowany jest na kartce formatu A4..
    /// </summary>
    public static string LblModulSluzyDoAdresowaniaKopertDLM65ZOkienkamiKartkaFormatu {
        get {
            return ResourceManager.GetString("LblModulSluzyDoAdresowaniaKopertDLM65ZOkienkamiKartkaFormatu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do SMS.
    /// </summary>
    public static string LblSMS {
        get {
            return ResourceManager.GetString("LblSMS", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Liczba etykiet:.
    /// </summary>
    public static string LblLiczbaEtykiet {
        get {
            return ResourceManager.GetString("LblLiczbaEtykiet", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rozmiar etykiety:.
    /// </summary>
    public static string LblRozmiarEtykiety {
        get {
            return ResourceManager.GetString("LblRozmiarEtykiety", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Marginesy:.
    /// </summary>
    public static string LblMarginesy {
        get {
            return ResourceManager.GetString("LblMarginesy", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Odstępy między etykietami:.
    /// </summary>
    public static string LblOdstepyMiedzyEtykietami {
        get {
            return ResourceManager.GetString("LblOdstepyMiedzyEtykietami", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Czcionka:.
    /// </summary>
    public static string LblCzcionka {
        get {
            return ResourceManager.GetString("LblCzcionka", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Symbol:.
    /// </summary>
    public static string LblSymbol {
        get {
            return ResourceManager.GetString("LblSymbol", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Adres firmy:.
    /// </summary>
    public static string LblAdresFirmy {
        get {
            return ResourceManager.GetString("LblAdresFirmy", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Państwo:.
    /// </summary>
    public static string LblPanstwo {
        get {
            return ResourceManager.GetString("LblPanstwo", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Osoba kontaktowa:.
    /// </summary>
    public static string LblOsobaKontaktowa {
        get {
            return ResourceManager.GetString("LblOsobaKontaktowa", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Bank:.
    /// </summary>
    public static string LblBank {
        get {
            return ResourceManager.GetString("LblBank", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Numer rachunku:.
    /// </summary>
    public static string LblNumerRachunku {
        get {
            return ResourceManager.GetString("LblNumerRachunku", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do BDO:.
    /// </summary>
    public static string LblBDO {
        get {
            return ResourceManager.GetString("LblBDO", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do KRS:.
    /// </summary>
    public static string LblKRS {
        get {
            return ResourceManager.GetString("LblKRS", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Dodatkowe informacje:.
    /// </summary>
    public static string LblDodatkoweInformacje {
        get {
            return ResourceManager.GetString("LblDodatkoweInformacje", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Podmiot 3 - KSeF:.
    /// </summary>
    public static string LblKSeFPodmiot3Rola {
        get {
            return ResourceManager.GetString("LblKSeFPodmiot3Rola", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Domyślny poziom cen:.
    /// </summary>
    public static string LblDomyslnyPoziomCen {
        get {
            return ResourceManager.GetString("LblDomyslnyPoziomCen", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Grupa:.
    /// </summary>
    public static string LblGrupa {
        get {
            return ResourceManager.GetString("LblGrupa", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Strona WWW:.
    /// </summary>
    public static string LblStronaWWW {
        get {
            return ResourceManager.GetString("LblStronaWWW", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Imię i nazwisko:.
    /// </summary>
    public static string LblImieINazwisko2 {
        get {
            return ResourceManager.GetString("LblImieINazwisko2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Seria i nr dowodu:.
    /// </summary>
    public static string LblSeriaINrDowodu {
        get {
            return ResourceManager.GetString("LblSeriaINrDowodu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wydany dnia:.
    /// </summary>
    public static string LblWydanyDnia {
        get {
            return ResourceManager.GetString("LblWydanyDnia", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wydany przez:.
    /// </summary>
    public static string LblWydanyPrzez {
        get {
            return ResourceManager.GetString("LblWydanyPrzez", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rabat:.
    /// </summary>
    public static string LblRabat {
        get {
            return ResourceManager.GetString("LblRabat", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Forma płatności:.
    /// </summary>
    public static string LblFormaPlatnosci {
        get {
            return ResourceManager.GetString("LblFormaPlatnosci", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kwota pobrania zł:.
    /// </summary>
    public static string LblKwotaPobraniaZl {
        get {
            return ResourceManager.GetString("LblKwotaPobraniaZl", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ile etykiet w kolumnie na arkuszu:.
    /// </summary>
    public static string LblKolumnyEtykietNaArkuszu {
        get {
            return ResourceManager.GetString("LblKolumnyEtykietNaArkuszu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ile etykiet w wierszu na stronie:.
    /// </summary>
    public static string LblWierszeEtykietNaStronie {
        get {
            return ResourceManager.GetString("LblWierszeEtykietNaStronie", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kwota pobrania:.
    /// </summary>
    public static string LblKwotaPobrania {
        get {
            return ResourceManager.GetString("LblKwotaPobrania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Numeruj od:.
    /// </summary>
    public static string LblNumerujOd {
        get {
            return ResourceManager.GetString("LblNumerujOd", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Numer konta:.
    /// </summary>
    public static string LblNumerKonta {
        get {
            return ResourceManager.GetString("LblNumerKonta", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Umowa nr:.
    /// </summary>
    public static string LblUmowaNr {
        get {
            return ResourceManager.GetString("LblUmowaNr", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Umowa z dnia:.
    /// </summary>
    public static string LblUmowaZDnia {
        get {
            return ResourceManager.GetString("LblUmowaZDnia", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Podpis:.
    /// </summary>
    public static string LblPodpis {
        get {
            return ResourceManager.GetString("LblPodpis", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Typ kursu:.
    /// </summary>
    public static string LblTypKursu {
        get {
            return ResourceManager.GetString("LblTypKursu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kurs z dnia:.
    /// </summary>
    public static string LblKursZDnia {
        get {
            return ResourceManager.GetString("LblKursZDnia", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Własny kurs:.
    /// </summary>
    public static string LblWlasnyKurs {
        get {
            return ResourceManager.GetString("LblWlasnyKurs", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kwota:.
    /// </summary>
    public static string LblKwota {
        get {
            return ResourceManager.GetString("LblKwota", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kwota w:.
    /// </summary>
    public static string LblKwotaW {
        get {
            return ResourceManager.GetString("LblKwotaW", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wynik w:.
    /// </summary>
    public static string LblWynikW {
        get {
            return ResourceManager.GetString("LblWynikW", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rodzaj tekstu:.
    /// </summary>
    public static string LblRodzajTekstu {
        get {
            return ResourceManager.GetString("LblRodzajTekstu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Polski.
    /// </summary>
    public static string LblPolski {
        get {
            return ResourceManager.GetString("LblPolski", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Angielski.
    /// </summary>
    public static string LblAngielski {
        get {
            return ResourceManager.GetString("LblAngielski", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Niemiecki.
    /// </summary>
    public static string LblNiemiecki {
        get {
            return ResourceManager.GetString("LblNiemiecki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Francuski.
    /// </summary>
    public static string LblFrancuski {
        get {
            return ResourceManager.GetString("LblFrancuski", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Czeski.
    /// </summary>
    public static string LblCzeski {
        get {
            return ResourceManager.GetString("LblCzeski", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Szwedzki.
    /// </summary>
    public static string LblSzwedzki {
        get {
            return ResourceManager.GetString("LblSzwedzki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Identyfikator:.
    /// </summary>
    public static string LblLocalizedStringsForPrintingID {
        get {
            return ResourceManager.GetString("LblLocalizedStringsForPrintingID", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Identyfikator:.
    /// </summary>
    public static string LblIdentyfikator {
        get {
            return ResourceManager.GetString("LblIdentyfikator", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Polski:.
    /// </summary>
    public static string LblTranslatedStringPLN {
        get {
            return ResourceManager.GetString("LblTranslatedStringPLN", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Angielski:.
    /// </summary>
    public static string LblTranslatedStringENU {
        get {
            return ResourceManager.GetString("LblTranslatedStringENU", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Niemiecki:.
    /// </summary>
    public static string LblTranslatedStringDEU {
        get {
            return ResourceManager.GetString("LblTranslatedStringDEU", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Francuski:.
    /// </summary>
    public static string LblTranslatedStringFRA {
        get {
            return ResourceManager.GetString("LblTranslatedStringFRA", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Czeski:.
    /// </summary>
    public static string LblTranslatedStringCZH {
        get {
            return ResourceManager.GetString("LblTranslatedStringCZH", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Szwedzki:.
    /// </summary>
    public static string LblTranslatedStringSE {
        get {
            return ResourceManager.GetString("LblTranslatedStringSE", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do ID:.
    /// </summary>
    public static string LblLogID {
        get {
            return ResourceManager.GetString("LblLogID", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Name:.
    /// </summary>
    public static string LblName {
        get {
            return ResourceManager.GetString("LblName", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Data operacji:.
    /// </summary>
    public static string LblDataOperacji {
        get {
            return ResourceManager.GetString("LblDataOperacji", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Typ zdarzenia:.
    /// </summary>
    public static string LblTypZdarzeniaEnum {
        get {
            return ResourceManager.GetString("LblTypZdarzeniaEnum", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nazwa magazynu:.
    /// </summary>
    public static string LblNazwaMagazynu {
        get {
            return ResourceManager.GetString("LblNazwaMagazynu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Numer noty korygującej:.
    /// </summary>
    public static string LblNumerNotyKorygujacej {
        get {
            return ResourceManager.GetString("LblNumerNotyKorygujacej", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Format numeracji dla nowych not:.
    /// </summary>
    public static string LblFormatNumeracjiDlaNowychNot {
        get {
            return ResourceManager.GetString("LblFormatNumeracjiDlaNowychNot", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nr faktury kontrahenta:.
    /// </summary>
    public static string LblNrFakturyKontrahenta {
        get {
            return ResourceManager.GetString("LblNrFakturyKontrahenta", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wybierz fakturę:.
    /// </summary>
    public static string LblWybierzFakture {
        get {
            return ResourceManager.GetString("LblWybierzFakture", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wystawca noty inny niż z faktury:.
    /// </summary>
    public static string LblWystawcaNotyInnyNizZFaktury {
        get {
            return ResourceManager.GetString("LblWystawcaNotyInnyNizZFaktury", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Odbiorca noty inny niż z faktury:.
    /// </summary>
    public static string LblOdbiorcaNotyInnyNizZFaktury {
        get {
            return ResourceManager.GetString("LblOdbiorcaNotyInnyNizZFaktury", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Data wystawienia:.
    /// </summary>
    public static string LblDataWystawienia2 {
        get {
            return ResourceManager.GetString("LblDataWystawienia2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Treść noty przed korektą:.
    /// </summary>
    public static string LblTrescPrzedKorekta {
        get {
            return ResourceManager.GetString("LblTrescPrzedKorekta", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Treść noty po korekcie:.
    /// </summary>
    public static string LblTrescPoKorekcie {
        get {
            return ResourceManager.GetString("LblTrescPoKorekcie", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Opis obciążenia:.
    /// </summary>
    public static string LblOpisObciazenia {
        get {
            return ResourceManager.GetString("LblOpisObciazenia", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Numer noty obciążeniowej:.
    /// </summary>
    public static string LblNumerNotyObciazeniowej {
        get {
            return ResourceManager.GetString("LblNumerNotyObciazeniowej", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Termin płatności:.
    /// </summary>
    public static string LblTerminPlatnosci {
        get {
            return ResourceManager.GetString("LblTerminPlatnosci", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do W:.
    /// </summary>
    public static string LblMiejsceWystawienia2 {
        get {
            return ResourceManager.GetString("LblMiejsceWystawienia2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rachunek zwrotu:.
    /// </summary>
    public static string LblRachunekDoZwrotu {
        get {
            return ResourceManager.GetString("LblRachunekDoZwrotu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wystawca (Wierzyciel):.
    /// </summary>
    public static string LblWystawcaWierzyciel {
        get {
            return ResourceManager.GetString("LblWystawcaWierzyciel", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Odbiorca (Dłużnik):.
    /// </summary>
    public static string LblOdbiorcaDluznik {
        get {
            return ResourceManager.GetString("LblOdbiorcaDluznik", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Tytuł obciążenia:.
    /// </summary>
    public static string LblTytulObciazenia {
        get {
            return ResourceManager.GetString("LblTytulObciazenia", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Data i nr faktury:.
    /// </summary>
    public static string LblDataINrFaktury {
        get {
            return ResourceManager.GetString("LblDataINrFaktury", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Suma:.
    /// </summary>
    public static string LblSuma {
        get {
            return ResourceManager.GetString("LblSuma", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Termin płatności:.
    /// </summary>
    public static string LblTerminPlatnosci2 {
        get {
            return ResourceManager.GetString("LblTerminPlatnosci2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Data zapłaty:.
    /// </summary>
    public static string LblDataZaplaty2 {
        get {
            return ResourceManager.GetString("LblDataZaplaty2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Dni zwłoki:.
    /// </summary>
    public static string LblDniZwloki {
        get {
            return ResourceManager.GetString("LblDniZwloki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Odsetki:.
    /// </summary>
    public static string LblOdsetki {
        get {
            return ResourceManager.GetString("LblOdsetki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Numer noty odsetkowej:.
    /// </summary>
    public static string LblNumerNotyOdsetkowej {
        get {
            return ResourceManager.GetString("LblNumerNotyOdsetkowej", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Dłużnik:.
    /// </summary>
    public static string LblDluznik {
        get {
            return ResourceManager.GetString("LblDluznik", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rodzaj zobowiązania:.
    /// </summary>
    public static string LblTypZobowiazania {
        get {
            return ResourceManager.GetString("LblTypZobowiazania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Szukaj wg indeksu:.
    /// </summary>
    public static string LblSzukajWgIndexu {
        get {
            return ResourceManager.GetString("LblSzukajWgIndexu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do PKWiU:.
    /// </summary>
    public static string LblPKWiU {
        get {
            return ResourceManager.GetString("LblPKWiU", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do CN:.
    /// </summary>
    public static string LblCN {
        get {
            return ResourceManager.GetString("LblCN", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Cechy:.
    /// </summary>
    public static string LblCechy {
        get {
            return ResourceManager.GetString("LblCechy", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Jedn. miary:.
    /// </summary>
    public static string LblJednMiary {
        get {
            return ResourceManager.GetString("LblJednMiary", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ilość:.
    /// </summary>
    public static string LblIlosc {
        get {
            return ResourceManager.GetString("LblIlosc", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Stawka VAT:.
    /// </summary>
    public static string LblStawkaVAT2 {
        get {
            return ResourceManager.GetString("LblStawkaVAT2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kwota VAT:.
    /// </summary>
    public static string LblKwotaVAT {
        get {
            return ResourceManager.GetString("LblKwotaVAT", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Wartość z VAT:.
    /// </summary>
    public static string LblWartoscZVAT {
        get {
            return ResourceManager.GetString("LblWartoscZVAT", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rabat:.
    /// </summary>
    public static string LblRabat2 {
        get {
            return ResourceManager.GetString("LblRabat2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Magazyn:.
    /// </summary>
    public static string LblMagazyn {
        get {
            return ResourceManager.GetString("LblMagazyn", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Zacznij numerować od:.
    /// </summary>
    public static string LblZacznijNumerowacOd {
        get {
            return ResourceManager.GetString("LblZacznijNumerowacOd", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Format numerowania:.
    /// </summary>
    public static string LblFormatNumerowania {
        get {
            return ResourceManager.GetString("LblFormatNumerowania", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Imię:.
    /// </summary>
    public static string LblImie {
        get {
            return ResourceManager.GetString("LblImie", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nazwisko:.
    /// </summary>
    public static string LblNazwisko {
        get {
            return ResourceManager.GetString("LblNazwisko", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Rok ubezpieczenia:.
    /// </summary>
    public static string LblRokUbezpieczenia {
        get {
            return ResourceManager.GetString("LblRokUbezpieczenia", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Podstawa wymiaru składki na ubezpieczenie społeczne:.
    /// </summary>
    public static string LblPodstawaWymiaruSkladkiNaUbezpieczenieSpoleczne {
        get {
            return ResourceManager.GetString("LblPodstawaWymiaruSkladkiNaUbezpieczenieSpoleczne", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Podstawa wymiaru składki na ubezpieczenie zdrowotne:.
    /// </summary>
    public static string LblPodstawaWymiaruSkladkiNaUbezpieczenieZdrowotne {
        get {
            return ResourceManager.GetString("LblPodstawaWymiaruSkladkiNaUbezpieczenieZdrowotne", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Płatne do dnia:.
    /// </summary>
    public static string LblTerminPlatnosciDzien {
        get {
            return ResourceManager.GetString("LblTerminPlatnosciDzien", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Identyfikator EORI:.
    /// </summary>
    public static string LblEORI {
        get {
            return ResourceManager.GetString("LblEORI", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kod GLN:.
    /// </summary>
    public static string LblKodGLN {
        get {
            return ResourceManager.GetString("LblKodGLN", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Indywidualny rachunek składkowy (ZUS NRS):.
    /// </summary>
    public static string LblIndywidualnyRachunekSkladkowyZUSNRS {
        get {
            return ResourceManager.GetString("LblIndywidualnyRachunekSkladkowyZUSNRS", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Mikrorachunek podatkowy PIT/CIT/VAT:.
    /// </summary>
    public static string LblMikrorachunekPodatkowyPITCITVAT {
        get {
            return ResourceManager.GetString("LblMikrorachunekPodatkowyPITCITVAT", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Nazwa firmy:.
    /// </summary>
    public static string LblNazwaFirmy2 {
        get {
            return ResourceManager.GetString("LblNazwaFirmy2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Adres firmy:.
    /// </summary>
    public static string LblAdresFirmy2 {
        get {
            return ResourceManager.GetString("LblAdresFirmy2", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do WWW:.
    /// </summary>
    public static string LblWWW {
        get {
            return ResourceManager.GetString("LblWWW", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Miejscowość wystawiania dokumentu:.
    /// </summary>
    public static string LblMiejscowoscWystawianiaDokumentu {
        get {
            return ResourceManager.GetString("LblMiejscowoscWystawianiaDokumentu", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Skala pieczątki:.
    /// </summary>
    public static string LblSkalaPieczatki {
        get {
            return ResourceManager.GetString("LblSkalaPieczatki", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Urząd skarbowy:.
    /// </summary>
    public static string LblUrzadSkarbowy {
        get {
            return ResourceManager.GetString("LblUrzadSkarbowy", resourceCulture);
        }
    }

    /// <summary>
    ///   Wyszukuje zlokalizowany ciąg znaków podobny do Kraj:.
    /// </summary>
    public static string LblKraj {
        get {
            return ResourceManager.GetString("LblKraj", resourceCulture);
        }
    }
}
