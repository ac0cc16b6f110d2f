/*
 * Handles the VAT register's search dialog, its clipboard copy, its import command and its
 * factory. The search handler reads the criteria from WyszukiwarkaDokViewModel and turns each
 * filled-in criterion into a predicate. It joins those predicates with AND and passes the result
 * to ApplySearchExpression. That method stores it as the search part of the filter that
 * setFilterExpression rebuilds. The clipboard copy calls ObliczKwotyEwidencji, so the copied
 * amounts match the register's own calculation of net, VAT and gross.
 */
#pragma warning disable 1591

namespace Desktop2.ViewModels {
    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Collections.Generic;
    using DevExpress.Data;
    using DevExpress.Mvvm.POCO;
    using System.Linq.Expressions;
    using FakturaData;
    using Desktop2.FakturaDBContextDataModel;
    using Desktop2.Common.DataModel;
    using Desktop2.Views.Common;
    using System.Xml.Serialization;
    
    
    public partial class EwidencjaVATViewModel : Desktop2.Common.ViewModel.CollectionViewModel<FakturaData.Dokument, int, IFakturaDBContextUnitOfWork> {
        
        /// <summary>
        /// Created on first read and then reused. Executing it passes null to
        /// ApplySearchExpression, which drops any dialog search and rebuilds the filter from the
        /// panel fields alone.
        /// </summary>
        public System.Windows.Input.ICommand FiltryChangeCommand {
            get
            {
                if (_FiltryChangeCommand == null)
                {
                    _FiltryChangeCommand = new DevExpress.Mvvm.DelegateCommand(() => ApplySearchExpression(null));
                }
                return _FiltryChangeCommand;
            }
        }
        
        /// <summary>
        /// The import runs on a separate DokumentCollectionViewModel instance. Refresh then reloads
        /// this grid so that the imported documents appear here.
        /// </summary>
        private void OnShowImportCommand() {
            var inst = DokumentCollectionViewModel.Create();
            inst.ImportDokumentow();
            Refresh();
        }
        
        protected DevExpress.Mvvm.IDialogService WyszukiwarkaDialogService {
            get {
                return this.GetRequiredService<DevExpress.Mvvm.IDialogService>("WyszukiwarkaDialogService");
            }
        }
        
        /// <summary>
        /// The msg argument is not read, which is why the "ShowWyszukaj" messenger handler can pass
        /// null. The dialog's OK command has an empty action. Only the identity of the returned
        /// command matters.
        /// </summary>
        public void OnShowDialogCommandExecute(SelectKotrahentMessage msg) {
            var okCommand = new DevExpress.Mvvm.UICommand { Caption = AkceleratorHelper.CaptionAkceptacji("Szukaj"), IsCancel = false, IsDefault = true, Command = new DevExpress.Mvvm.DelegateCommand<System.ComponentModel.CancelEventArgs>(x =>
            {
            }, x => true) };
            var cancelCommand = new DevExpress.Mvvm.UICommand { Id = System.Windows.MessageBoxResult.Cancel, Caption = "Anuluj", IsCancel = true, IsDefault = false };
            var result = this.WyszukiwarkaDialogService.ShowDialog(
                dialogCommands: new System.Collections.Generic.List<DevExpress.Mvvm.UICommand>() { okCommand, cancelCommand },
                title: "Szukaj",
                viewModel: this.WyszukiwarkaDokViewModel);
            // ShowDialog returns the command the user chose. Any result other than okCommand, such
            // as Cancel or closing the window, keeps the current search expression unchanged.
            if (result != okCommand)
            {
                return;
            }

            string nazwa = this.WyszukiwarkaDokViewModel.NazwaFirmyOdbiorca;
            string numer = this.WyszukiwarkaDokViewModel.NumerDokumentu;
            string nip = this.WyszukiwarkaDokViewModel.NIP;
            string opis = this.WyszukiwarkaDokViewModel.Opis;
            int selectedTyp = this.WyszukiwarkaDokViewModel.SelectedTyp;

            // A criterion adds a predicate only when it is filled in. If every criterion is empty,
            // the list stays empty and the search part of the filter is cleared.
            var expressions = new System.Collections.Generic.List<Expression<System.Func<Dokument, bool>>>();

            if (!string.IsNullOrWhiteSpace(nazwa))
                expressions.Add(x => x.Kotrahent.Name.Contains(nazwa));
            if (!string.IsNullOrWhiteSpace(numer))
                expressions.Add(x => x.NumerDokumentu.Contains(numer));
            if (this.WyszukiwarkaDokViewModel.DataSprzedazy.HasValue)
            {
                // A half-open one-day window on the sale date, or on the issue date when
                // DataZakonczenia is null. For example, a picked day D gives D 00:00 <= date < D+1
                // 00:00, so any time of day on D matches.
                var dzien = this.WyszukiwarkaDokViewModel.DataSprzedazy.Value.Date;
                var dzienPo = dzien.AddDays(1);
                expressions.Add(x => (x.DataZakonczenia ?? x.DataWystawienia) >= dzien && (x.DataZakonczenia ?? x.DataWystawienia) < dzienPo);
            }
            // NIP must match exactly, while name, number and description match as substrings.
            if (!string.IsNullOrWhiteSpace(nip))
                expressions.Add(x => x.Kotrahent.NIP == nip);
            if (!string.IsNullOrWhiteSpace(opis))
                expressions.Add(x => x.Opis.Contains(opis));
            // A SelectedTyp of 0 adds no type restriction. Any other value is compared with
            // TypDokumentuID.
            if (selectedTyp != 0)
                expressions.Add(x => x.TypDokumentuID == selectedTyp);

            if (expressions.Count == 0)
            {
                ApplySearchExpression(null);
                return;
            }

            // Folds the predicates left to right. Each step rebinds the accumulated body onto the
            // parameter of expressions[i], so that both sides of AndAlso use one lambda parameter.
            // Three criteria give ((e0 && e1) && e2).
            var combined = expressions[0];
            for (int i = 1; i < expressions.Count; i++)
            {
                var body = new SwapVisitor(combined.Parameters[0], expressions[i].Parameters[0]).Visit(combined.Body);
                combined = Expression.Lambda<System.Func<Dokument, bool>>(Expression.AndAlso(body, expressions[i].Body), expressions[i].Parameters);
            }
            ApplySearchExpression(combined);
        }

        private void CopySelectionToClipboard()
        {
            // Uses the multi-selection when it has items, otherwise the single focused row,
            // otherwise nothing. With nothing selected the method returns before touching the
            // clipboard.
            List<Dokument> selected = (SelectedEntities != null && SelectedEntities.Count > 0)
                ? SelectedEntities.ToList()
                : (SelectedEntity != null ? new List<Dokument> { SelectedEntity } : new List<Dokument>());

            if (selected.Count == 0)
                return;

            var sb = new System.Text.StringBuilder();
            foreach (var dok in selected)
            {
                decimal netto, vat, brutto;
                ObliczKwotyEwidencji(dok, out netto, out vat, out brutto);
                // Writes one tab-separated line per document: number, issue date, sale date (the
                // issue date when DataZakonczenia is null), buyer name, buyer NIP, net, VAT and
                // gross. Amounts and dates use the current culture's formatting.
                sb.AppendLine(string.Join("\t",
                    dok.NumerDokumentu ?? string.Empty,
                    dok.DataWystawienia.ToShortDateString(),
                    (dok.DataZakonczenia ?? dok.DataWystawienia).ToShortDateString(),
                    dok.NazwaNabywcyZFaktury(),
                    dok.NIPNabywcyZFaktury(),
                    netto.ToString(),
                    vat.ToString(),
                    brutto.ToString()));
            }

            System.Windows.Clipboard.SetText(sb.ToString());
            MessageBoxService.ShowMessage(
                Desktop2.Properties.Resources.EwidencjaVAT_SkopiowanoDoSchowka,
                Desktop2.Properties.Resources.DokumentCollection_TytulSchowek,
                DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
        }

        private bool CanCopySelectionToClipboard()
        {
            // Uses the same selection rule as CopySelectionToClipboard, so the command is disabled
            // exactly when the copy would do nothing.
            return (SelectedEntities != null && SelectedEntities.Count > 0) || SelectedEntity != null;
        }
        
        /// <summary>
        /// The constructor is protected, so instances are created through ViewModelSource. A null
        /// factory is passed on, and the constructor then falls back to
        /// UnitOfWorkSource.GetUnitOfWorkFactory().
        /// </summary>
        public static EwidencjaVATViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new EwidencjaVATViewModel(unitOfWorkFactory));
        }
    }
}
#pragma warning restore 1591
