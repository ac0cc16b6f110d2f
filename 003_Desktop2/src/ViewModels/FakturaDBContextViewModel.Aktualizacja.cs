/*
 * Downloads an update installer through UpdateService, shows the progress on the update dialog's
 * view model, starts the installer and shuts the application down. The PobieranieWToku flag stops
 * a second run while one is in progress. Each change of that flag is followed by
 * CommandManager.InvalidateRequerySuggested, so the dialog's buttons re-check whether they can
 * run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Desktop2.Helpers;

namespace Desktop2.ViewModels
{
    public partial class FakturaDBContextViewModel
    {
        /// <summary>
        /// „Aktualizuj teraz” w oknie aktualizacji: pobiera instalator (postęp i stan w oknie),
        /// uruchamia go z opóźnieniem i zamyka program, by instalator mógł podmienić pliki.
        /// Błąd pobrania lub uruchomienia zostaje w oknie, które znów da się zamknąć.
        /// </summary>
        private async Task PobierzIZainstaluj(UpdateService serwis, InfoOAktualizacji info, AktualizacjaViewModel vm)
        {
            if (vm.PobieranieWToku)
                return;

            vm.PobieranieWToku = true;
            vm.PostepProcent = 0;
            vm.Status = "Pobieranie aktualizacji...";
            CommandManager.InvalidateRequerySuggested();
            try
            {
                // The dispatcher is read once, and the callbacks post their updates through
                // BeginInvoke. If there is no Application, the updates are dropped.
                var dispatcher = Application.Current?.Dispatcher;
                string plik = await serwis.PobierzAsync(info,
                    procent => dispatcher?.BeginInvoke(new Action(() => vm.PostepProcent = procent)),
                    tekst => dispatcher?.BeginInvoke(new Action(() => vm.Status = tekst)),
                    CancellationToken.None);

                // On failure the reason comes back in blad and is shown in Status, and the finally
                // block still clears the flag.
                if (!serwis.UruchomInstalator(plik, out string blad))
                {
                    vm.Status = "Nie udało się uruchomić instalatora: " + blad;
                    return;
                }

                vm.Status = "Instalacja rozpocznie się po zamknięciu programu.";
                vm.ZamknijDialog();
                // Shutdown follows closing the dialog; the finally block still runs afterwards.
                Application.Current?.Shutdown();
            }
            catch (Exception ex)
            {
                App.LogStartup("Aktualizacja: pobieranie nieudane - " + ex.Message);
                vm.Status = "Nie udało się pobrać aktualizacji: " + ex.Message;
            }
            finally
            {
                vm.PobieranieWToku = false;
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
