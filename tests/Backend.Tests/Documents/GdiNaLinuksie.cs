using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Backend.Tests.Documents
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

        [ModuleInitializer]
        internal static void Wlacz()
        {
            if (OperatingSystem.IsWindows()) return;
            AppContext.SetSwitch("System.Drawing.EnableUnixSupport", true);
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) || !File.Exists("/usr/bin/Xvfb")) return;

            Process xvfb = null;
            string gniazdo = "/tmp/.X11-unix/X" + Ekran.Substring(1);
            if (!File.Exists(gniazdo))
            {
                xvfb = Process.Start(new ProcessStartInfo("/usr/bin/Xvfb", Ekran + " -nolisten tcp") { UseShellExecute = false, RedirectStandardError = true });
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { xvfb.Kill(); } catch { } };
                for (int i = 0; i < 50 && !File.Exists(gniazdo); i++) Thread.Sleep(100);
            }
            // libgdiplus czyta DISPLAY ze środowiska procesu (getenv), nie z kopii .NET.
            UstawZmienna("DISPLAY", Ekran, 1);
            Environment.SetEnvironmentVariable("DISPLAY", Ekran);
        }
    }
}
