/*
 * Entity for a transfer order with payer, recipient, tax and ZUS fields and an amount, plus the
 * lookup entities it points to and RejestrPlatnosci for imported lines. Only RodzajPrzelewu is a
 * required link. Every other lookup uses a nullable key, so a null key leaves that link empty. The
 * lookup classes keep no collection back to PrzelewUS.
 */
using System;

namespace FakturaData
{
    public class PrzelewUS
    {
        public int PrzelewUSID { get; set; }

        /// <summary>
        /// The key is non-nullable, so every transfer carries a RodzajPrzelewu reference, unlike
        /// the optional lookups below.
        /// </summary>
        public int RodzajPrzelewuID { get; set; }
        public virtual RodzajPrzelewu RodzajPrzelewu { get; set; }

        public string NazwaPodatnika { get; set; }
        public string AdresPodatnika { get; set; }
        public string NumerRachunku { get; set; }
        public string Identyfikator { get; set; }

        public int? TypIdentyfikatoraID { get; set; }
        public virtual TypIdentyfikatora TypIdentyfikatora { get; set; }

        public string NazwaIAdresUS { get; set; }
        public string NumerRachunkuUS { get; set; }

        public int? TypPrzelewuID { get; set; }
        public virtual TypPrzelewu TypPrzelewu { get; set; }

        public int? NumerRokuID { get; set; }
        public virtual NumerRoku NumerRoku { get; set; }

        /// <summary>
        /// Kwota is a decimal, so sums and comparisons avoid binary floating-point rounding.
        /// </summary>
        public decimal Kwota { get; set; }

        public int? IdentyfikatorOkresuID { get; set; }
        public virtual IdentyfikatorOkresu IdentyfikatorOkresu { get; set; }

        public int? SymbolFormularzaID { get; set; }
        public virtual SymbolFormularza SymbolFormularza { get; set; }

        public int? TypZUSPrzelewID { get; set; }
        public virtual TypZUSPrzelew TypZUSPrzelew { get; set; }

        /// <summary>
        /// ZUS fields sit beside the tax fields in the same row, and this class does not decide
        /// which group applies.
        /// </summary>
        public string NumerRachunkuZUS { get; set; }

        public int? TypWplatyZUSID { get; set; }
        public virtual TypWplatyZUS TypWplatyZUS { get; set; }

        public string ZUSDeklaracja { get; set; }
        public string NumerDeklaracji { get; set; }
        public string IdentyfikatorZobowiazania { get; set; }
        public string IdentyfikatorUuzupelniajacy { get; set; }

        /// <summary>
        /// Recipient and ordering party each keep name, address, bank, account symbol and account
        /// number as plain strings, with no validation in this class.
        /// </summary>
        public string NazwaOdbiorcy { get; set; }
        public string AdresOdbiorcy { get; set; }
        public string BankOdbiorcy { get; set; }
        public string SymbolRachunkuOdbiorcy { get; set; }
        public string NumerRachunkuOdbiorcy { get; set; }

        public string NazwaZleceniodawcy { get; set; }
        public string AdresZleceniodawcy { get; set; }
        public string BankZleceniodawcy { get; set; }
        public string SymbolRachunkuZleceniodawcy { get; set; }
        public string NumerRachunkuZleceniodawcy { get; set; }

        /// <summary>
        /// DataPrzelewu is not nullable, so an unset date is DateTime.MinValue. Zaplacono and
        /// DrukNaformularzu are plain flags with no logic here.
        /// </summary>
        public DateTime DataPrzelewu { get; set; }
        public string Tytulem { get; set; }
        public bool Zaplacono { get; set; }
        public bool DrukNaformularzu { get; set; }
    }

    public class TypWplatyZUS
    {
        public int TypWplatyZUSID { get; set; }
        public string Symbol { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>
    /// Besides a name, each ZUS transfer type carries its own Konto and Prefix strings.
    /// </summary>
    public class TypZUSPrzelew
    {
        public int TypZUSPrzelewID { get; set; }
        public string Name { get; set; }
        public string Konto { get; set; }
        public string Prefix { get; set; }
    }

    public class TypIdentyfikatora
    {
        public int TypIdentyfikatoraID { get; set; }
        public string Symbol { get; set; }
        public string Opis { get; set; }
        public string FullName { get; set; }
    }

    public class TypPrzelewu
    {
        public int TypPrzelewuID { get; set; }
        public string Name { get; set; }
    }

    public class IdentyfikatorOkresu
    {
        public int IdentyfikatorOkresuID { get; set; }
        public string Symbol { get; set; }
        public string Numer { get; set; }
        public string Opis { get; set; }
        public string FullName { get; set; }
    }

    public class SymbolFormularza
    {
        public int SymbolFormularzaID { get; set; }
        public string Symbol { get; set; }
        public string Opis { get; set; }
        public string FullName { get; set; }
    }

    public class NumerRoku
    {
        public int NumerRokuID { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
    }

    public class RodzajPrzelewu
    {
        public int RodzajPrzelewuID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Pairs each stored kind with an enum value alongside its Name.
        /// </summary>
        public RodzajPrzelewuEnum RodzajPrzelewuEnum { get; set; }
    }

    /// <summary>
    /// Keeps one imported raw line with its source file and import time; no key here links it to a
    /// transfer.
    /// </summary>
    public class RejestrPlatnosci
    {
        public int RejestrPlatnosciID { get; set; }
        public string SourceFile { get; set; }
        public string RawLine { get; set; }
        public DateTime ImportedAt { get; set; }
    }
}
