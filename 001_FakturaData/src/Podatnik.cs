/*
 * Describes one taxpayer: identifiers, address and contact data, logo and stamp print settings,
 * and optional links to UrzadSkarbowy, Wojewodztwo, RodzajPodatnika, OsobaWypelniajacaVAT and
 * Kraj, each as a nullable key plus navigation property. It also owns three document collections.
 * Data-binding validation goes through IDataErrorInfo, and only Name is checked.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace FakturaData
{
    public class Podatnik : IDataErrorInfo
    {
        /// <summary>
        /// Empty HashSets keep the three document collections non-null on a new object, so
        /// documents can be added before it is saved without a NullReferenceException.
        /// </summary>
        public Podatnik()
        {
            Dokumenty = new HashSet<Dokument>();
            DokumentyMag = new HashSet<DokumentMag>();
            DokumentyKasowe = new HashSet<DokumentKasowy>();
        }

        public int PodatnikID { get; set; }
        public string Name { get; set; }
        public string Adress { get; set; }
        public string Code { get; set; }
        public string City { get; set; }
        public string NIP { get; set; }
        /// <summary>
        /// Numer REGON podatnika.
        /// </summary>
        public string Regon { get; set; }
        public string NRS { get; set; }
        public string MikrorachunekPodatkowy { get; set; }
        public string BDO { get; set; }
        public string EORI { get; set; }
        public string GLN { get; set; }
        public bool CzyJST { get; set; }
        public bool CzyGV { get; set; }
        public bool PodatnikZwolniony { get; set; }
        public string Phone { get; set; }
        public string Faks { get; set; }
        public string Email { get; set; }
        public string WWW { get; set; }
        public string MiejscowoscWystawiania { get; set; }
        public bool isLogo { get; set; }
        /// <summary>
        /// [MaxLength] with no number gives the image bytes the largest column size the store
        /// allows instead of a fixed limit.
        /// </summary>
        [MaxLength]
        public byte[] LogoPhoto { get; set; }
        public bool DrukujPieczatkeIPodpis { get; set; }
        public bool DodajPieczatkePDF { get; set; }
        public bool isPieczatka { get; set; }
        [MaxLength]
        public byte[] Pieczatka { get; set; }
        /// <summary>
        /// Scale, resolution and logo offsets are stored as text, not numbers, so whoever reads
        /// them has to parse them.
        /// </summary>
        public string PieczatkaSkala { get; set; }
        public string LogoRozdzielczosc { get; set; }
        public string LogoOffsetX { get; set; }
        public string LogoOffsetY { get; set; }
        public bool TylkoWystawianieFaktur { get; set; }
        public bool ZablokujRozliczaniePrzelewow { get; set; }
        public decimal StanPoczatkowyKasy { get; set; }

        /// <summary>
        /// A null key means the taxpayer has no related record of that kind, and the matching
        /// navigation property is then null too.
        /// </summary>
        public int? UrzadskarbowyID { get; set; }
        public virtual UrzadSkarbowy? UrzadSkarbowy { get; set; }
        public int? WojewodztwoID { get; set; }
        public virtual Wojewodztwo? Wojewodztwo { get; set; }
        public int? RodzajPodatnikaID { get; set; }
        public virtual RodzajPodatnika? RodzajPodatnika { get; set; }
        public int? OsobaWypelniajacaVATID { get; set; }
        public virtual OsobaWypelniajacaVAT? OsobaWypelniajacaVAT { get; set; }
        /// <summary>
        /// Personal fields are nullable strings and dates, but PeselPelnomocnika is a long, so an
        /// unset value reads as 0 rather than null.
        /// </summary>
        public string? NazwiskoOsobaFizyczna { get; set; }
        public string? PierwszeImieOsobaFizyczna { get; set; }
        public DateTime? DataUrodzeniaOsobaFizyczna { get; set; }
        public string? PeselOsobaFizyczna { get; set; }
        public string? NazwiskoPelnomocnika { get; set; }
        public string? PierwszeImiePelnomocnika { get; set; }
        public DateTime? DataUrodzeniaPelnomocnika { get; set; }
        public long PeselPelnomocnika { get; set; }
        /// <summary>
        /// Country is free text kept alongside the separate KrajID link below.
        /// </summary>
        public string Country { get; set; }

        public int? KrajID { get; set; }
        public virtual Kraj? Kraj { get; set; }
        public string Powiat { get; set; }
        public string Gmina { get; set; }
        public string Poczta { get; set; }
        public string NrDomu { get; set; }
        public string NrLokalu { get; set; }
        public virtual ICollection<Dokument> Dokumenty { get; set; }
        public virtual ICollection<DokumentMag> DokumentyMag { get; set; }
        public virtual ICollection<DokumentKasowy> DokumentyKasowe { get; set; }

        /// <summary>
        /// Error reuses the indexer for Name. It is null while Name is valid and the fixed text
        /// "Correct values" otherwise, so any non-null Error means the check failed.
        /// </summary>
        public string Error => this["Name"] == null ? null : "Correct values";
        /// <summary>
        /// A null, empty or whitespace-only Name returns the message. Every other column name
        /// returns null.
        /// </summary>
        public string this[string columnName] =>
            columnName switch
            {
                nameof(Name) => string.IsNullOrWhiteSpace(Name) ? "Proszę podać nazwę firmy podatnika." : null,
                _ => null
            };
    }
}
