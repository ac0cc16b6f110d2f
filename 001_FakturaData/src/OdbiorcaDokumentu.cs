/*
 * EF entity for a person on a document, either the issuer or an authorised recipient according to
 * isOdbiorca, with an optional stamp image.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class OdbiorcaDokumentu
    {
        public int OdbiorcaDokumentuID { get; set; }
        public string Name { get; set; }
        public string Nazwisko { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// True - osoba upoważniona do odbioru; false - wystawca.
        /// </summary>
        public bool isOdbiorca { get; set; }
        /// <summary>
        /// MaxLength without a size makes EF use the provider's maximum length for the stamp bytes.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength] public byte[] Pieczatka { get; set; }
        public string PieczatkaSkala { get; set; }
    }
}
