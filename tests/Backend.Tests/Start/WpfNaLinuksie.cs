using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace Backend.Tests.Start
{
    /// <summary>
    /// Test helper: Desktop2 code names WPF types (App.LogStartup, MessageBoxImage, DependencyProperty) in the methods
    /// that the jobs go through, and a method that names a type which can't load doesn't run at all. WPF's managed
    /// assemblies in the Windows runtime pack are precompiled for Windows only, so they are rewritten here as plain IL
    /// (Mono.Cecil) when the runtime asks for them, with WPF's trace switch, which reads the Windows registry, off and
    /// PresentationCore's module initializer, which starts Windows' C++ text layer, empty.
    /// What calls into Windows itself (windows, message boxes) still throws.
    /// </summary>
    internal static class WpfNaLinuksie
    {
        private static readonly AssemblyLoadContext Kontekst = new AssemblyLoadContext("WPF");
        private static string _katalog;

        [ModuleInitializer]
        internal static void Wlacz()
        {
            if (OperatingSystem.IsWindows()) return;
            _katalog = typeof(WpfNaLinuksie).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(a => a.Key == "WpfRuntime").Value;
            AssemblyLoadContext.Default.Resolving += Wczytaj;
            Kontekst.Resolving += Wczytaj;
            // The pack:// scheme of resource addresses, which a WPF application registers when it starts.
            if (!UriParser.IsKnownScheme("pack"))
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
        }

        private static Assembly Wczytaj(AssemblyLoadContext kontekst, AssemblyName nazwa)
        {
            string plik = Path.Combine(_katalog, nazwa.Name + ".dll");
            if (!File.Exists(plik)) return null;
            var resolver = new DefaultAssemblyResolver();
            resolver.AddSearchDirectory(_katalog);
            resolver.AddSearchDirectory(Path.GetDirectoryName(typeof(object).Assembly.Location));
            using var modul = ModuleDefinition.ReadModule(plik, new ReaderParameters { AssemblyResolver = resolver });
            Zastap(modul.GetType("MS.Internal.AvTrace")?.Methods.First(m => m.Name == "ShouldCreateTraceSources"), OpCodes.Ldc_I4_0);
            Zastap(modul.GetType("<Module>")?.Methods.FirstOrDefault(m => m.Name == ".cctor"), null);
            modul.Attributes = ModuleAttributes.ILOnly;
            modul.Architecture = TargetArchitecture.I386;
            var strumien = new MemoryStream();
            modul.Write(strumien);
            strumien.Position = 0;
            return Kontekst.LoadFromStream(strumien);
        }

        private static void Zastap(MethodDefinition metoda, OpCode? wynik)
        {
            if (metoda == null) return;
            metoda.Body.Instructions.Clear();
            metoda.Body.ExceptionHandlers.Clear();
            metoda.Body.Variables.Clear();
            if (wynik != null) metoda.Body.GetILProcessor().Emit(wynik.Value);
            metoda.Body.GetILProcessor().Emit(OpCodes.Ret);
        }
    }
}
