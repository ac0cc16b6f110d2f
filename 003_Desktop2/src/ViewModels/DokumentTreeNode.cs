/*
 * A node in a document tree that is either a root or a leaf tied to a document type or category,
 * optionally filtered on its settled state. Only IsWybrany raises PropertyChanged, so the other
 * properties are meant to be set before the node is bound to the view.
 */
using System.Collections.Generic;
using FakturaData;  

namespace Desktop2.ViewModels
{
    public class DokumentTreeNode : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _isWybrany;

        public string Name { get; set; }
        public TypyDokumentowEnum? TypEnum { get; set; }
        public KategorieDokumentowEnum? KategoriaEnum { get; set; }

        public bool? FilterRozliczone { get; set; }

        public bool IsRoot { get; set; }
        public bool IsWybrany
        {
            get => _isWybrany;
            set
            {
                // The event is raised only on a real change, so setting the same value again
                // causes no update.
                if (_isWybrany != value)
                {
                    _isWybrany = value;
                    OnPropertyChanged(nameof(IsWybrany));
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The list starts empty, so a leaf never has a null Children.
        /// </summary>
        public List<DokumentTreeNode> Children { get; set; } = new List<DokumentTreeNode>();
    }
}
