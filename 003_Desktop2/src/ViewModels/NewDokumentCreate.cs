/*
 * Holds a document category and a quick-sale flag, both set once by the constructor.
 */
using FakturaData;

namespace Desktop2.ViewModels
{
    public class NewDokumentCreate
    {
        public KategorieDokumentowEnum TypDokumentu { get; private set; }
        public bool isSzybkaSprzedaz { get; private set; }
        public NewDokumentCreate(KategorieDokumentowEnum typ, bool isSzybka)
        {
            TypDokumentu = typ;
            isSzybkaSprzedaz = isSzybka;
        }
    }
}
