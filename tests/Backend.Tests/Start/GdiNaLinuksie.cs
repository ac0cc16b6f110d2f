using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Backend.Tests.Start
{
    /// <summary>
    /// Test helper: wydruki programu (DokumentReport, style wydruku, noty) tworzą czcionki
    /// System.Drawing i mierzą teksty przez Graphics.FromHwnd. Na Linuksie System.Drawing.Common 6
    /// działa na libgdiplus (pakiet Debiana libgdiplus) po włączeniu przełącznika
    /// System.Drawing.EnableUnixSupport - przed pierwszym użyciem System.Drawing w procesie, stąd
    /// inicjator modułu; pomiar tekstu potrzebuje ekranu X: bez DISPLAY uruchamiany jest Xvfb
    /// (pakiet xvfb), zamykany z końcem procesu testów.
    /// </summary>
    internal static class GdiNaLinuksie
    {
        private const string Ekran = ":97";

        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int UstawZmienna(string nazwa, string wartosc, int nadpisz);

        [DllImport("libc", EntryPoint = "kill")]
        private static extern int Zakoncz(int pid, int sygnal);

        private static int? PidBlokady(string plik)
        {
            try { return int.Parse(File.ReadAllText(plik).Trim()); } catch { return null; }
        }

        [ModuleInitializer]
        internal static void Wlacz()
        {
            if (OperatingSystem.IsWindows()) return;
            AppContext.SetSwitch("System.Drawing.EnableUnixSupport", true);
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) || !File.Exists("/usr/bin/Xvfb")) return;

            // Xvfb zapisuje swój pid w pliku blokady ekranu; blokadę po martwym procesie usuwa sam.
            string blokada = "/tmp/.X" + Ekran.Substring(1) + "-lock";
            if (PidBlokady(blokada) is not int pid || !Directory.Exists("/proc/" + pid))
            {
                var xvfb = Process.Start(new ProcessStartInfo("/usr/bin/Xvfb", Ekran + " -nolisten tcp") { UseShellExecute = false, RedirectStandardError = true });
                // SIGTERM: Xvfb sprząta wtedy blokadę i gniazdo.
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Zakoncz(xvfb.Id, 15);
                for (int i = 0; i < 50 && PidBlokady(blokada) != xvfb.Id; i++) Thread.Sleep(100);
                Thread.Sleep(200);
            }
            // libgdiplus czyta DISPLAY ze środowiska procesu (getenv), nie z kopii .NET.
            UstawZmienna("DISPLAY", Ekran, 1);
            Environment.SetEnvironmentVariable("DISPLAY", Ekran);
        }
    }
}
