using System;
using System.Runtime.CompilerServices;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Test helper: wydruki programu (DokumentReport, style wydruku, noty) tworzą czcionki
    /// System.Drawing. Na Linuksie System.Drawing.Common 6 działa na libgdiplus (pakiet Debiana
    /// libgdiplus) po włączeniu przełącznika System.Drawing.EnableUnixSupport - przed pierwszym
    /// użyciem System.Drawing w procesie, stąd inicjator modułu.
    /// </summary>
    internal static class GdiNaLinuksie
    {
        [ModuleInitializer]
        internal static void Wlacz()
        {
            if (!OperatingSystem.IsWindows())
                AppContext.SetSwitch("System.Drawing.EnableUnixSupport", true);
        }
    }
}
