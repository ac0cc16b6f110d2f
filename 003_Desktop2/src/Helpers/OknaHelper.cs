using System.Windows;

namespace Desktop2.Helpers
{
    public static class OknaHelper
    {
        /// <summary>Czy to okno główne aplikacji (Application.MainWindow).</summary>
        public static bool CzyOknoGlowne(Window okno)
        {
            return okno != null && ReferenceEquals(okno, Application.Current?.MainWindow);
        }
    }
}
