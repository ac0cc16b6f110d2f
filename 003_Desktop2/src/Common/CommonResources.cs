/*
 * Returns the fixed Polish texts that the common view models show in titles and in the
 * confirmation and warning dialogs.
 */
namespace Desktop2.Common {
    /// <summary>Texts of the common view models (titles, confirmations).</summary>
    public static class CommonResources {
        /// <summary>Appended to the title of an entity with unsaved changes.</summary>
        public static string Entity_Changed { get { return " *"; } }
        /// <summary>
        /// Appended to the title of an entity that has not been saved yet.
        /// </summary>
        public static string Entity_New { get { return " (nowy)"; } }
        public static string Confirmation_Caption { get { return "Potwierdzenie"; } }
        /// <summary>
        /// {0} is the format placeholder for the name of what is being deleted.
        /// </summary>
        public static string Confirmation_Delete { get { return "Czy na pewno usunąć: {0}?"; } }
        /// <summary>
        /// Asked before a child item is added, because the parent must be saved first.
        /// </summary>
        public static string Confirmation_SaveParent { get { return "Przed dodaniem pozycji trzeba zapisać dane. Zapisać teraz?"; } }
        public static string Confirmation_Save { get { return "Czy zapisać zmiany?"; } }
        public static string Warning_Caption { get { return "Uwaga"; } }
        public static string Warning_SomeFieldsContainInvalidData { get { return "Niektóre pola zawierają niepoprawne dane. Czy zamknąć bez zapisu?"; } }
    }
}
