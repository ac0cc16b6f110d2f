/*
 * Cycles through tips read line by line from Tips/tip.dat under the application base directory.
 * The teksty property rereads the file on every access. Both the constructor and Nastepna pick the
 * tip at CurrentTip, wrap back to the first tip past the end, and advance the index.
 */
using Desktop2.Common.ViewModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;


namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class TipsViewModel : ViewModelBase
    {
        public string NastepnaTekst { get; set; }
        public int CurrentTip { get; set; }

        public UICommand NastepnaUICommand { get; set; }
        public UICommand ZamknijUICommand { get; set; }

        public List<string> teksty
        {
            get {
                return GetAllText();
            }
        }

        public void Nastepna()
        {
            List<string> lista = this.teksty;
            // Wraps past the last tip. Example: with 3 tips and CurrentTip 3, index 0 is shown and
            // CurrentTip becomes 1. An empty list gives an empty string.
            if (this.CurrentTip > lista.Count - 1)
            {
                this.CurrentTip = 0;
            }
            this.NastepnaTekst = lista.Count > 0 ? lista[this.CurrentTip] : string.Empty;
            this.CurrentTip++;
            this.RaisePropertyChanged();
        }

        /// <summary>
        /// Shows the first tip at once, leaving CurrentTip at 1 for the next call to Nastepna.
        /// </summary>
        public TipsViewModel()
        {
            List<string> lista = this.teksty;
            if (CurrentTip > lista.Count - 1)
            {
                CurrentTip = 0;
            }
            NastepnaTekst = lista.Count > 0 ? lista[CurrentTip] : string.Empty;
            CurrentTip++;
            RaisePropertyChanged();
        }

        public List<string> GetAllText()
        {
            String line;
            List<string> teksty = new List<string>();
            string sciezka = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tips", "tip.dat");
            // Without the file, a single welcome line is returned, so the list is never empty in
            // that case. An existing but empty file gives an empty list.
            if (!File.Exists(sciezka))
            {
                teksty.Add("Witamy w programie Faktura VAT 2027");
                return teksty;
            }
            System.Text.Encoding enc;
            // Windows-1250 may be unavailable, as on .NET Core without a registered code-pages
            // provider. In that case UTF-8 is used.
            try { enc = System.Text.Encoding.GetEncoding("windows-1250"); }
            catch { enc = System.Text.Encoding.UTF8; }
            StreamReader sr = new StreamReader(sciezka, enc);
            //Read the first line of text
            line = sr.ReadLine();

            //Continue to read until you reach end of file
            while (line != null)
            {
                teksty.Add(line);
                line = sr.ReadLine();
            }
            //close the file
            sr.Close();
            return teksty;
        }
    }
}
