namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Akcje do wykonania po zamknięciu okna wyników wysyłki do KSeF.
    /// </summary>
    public class KSeFErrorAction
    {
        /// <summary>Zaproponowanie zmiany ustawień KSeF.</summary>
        public bool OfferSettings { get; set; }

        /// <summary>Otwarcie ustawień KSeF.</summary>
        public bool ForceOpenSettings { get; set; }

        /// <summary>Aktualizacja statusów faktur.</summary>
        public bool UpdateStatuses { get; set; }

        /// <summary>Import faktur zakupu z KSeF.</summary>
        public bool ImportPurchases { get; set; }
    }
}
