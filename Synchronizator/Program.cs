using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SynchronizatorECommerce2Ksiegowy.Kontract;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>
    /// Start of the program: loads the profile given as the first argument, the modules beside
    /// the exe, chooses the shop named by setting Sklep, and opens the main window.
    /// </summary>
    public static class Program
    {
        /// <summary>Every provider, keyed by its Nazwa().</summary>
        public static Dictionary<string, IProviderKsiegowy> Providerzy = new Dictionary<string, IProviderKsiegowy>();
        /// <summary>Every wholesaler feed, keyed by its class name.</summary>
        public static Dictionary<string, IProviderHurtowni> ProvideryHurtowni = new Dictionary<string, IProviderHurtowni>();
        public static List<ISklep> Sklepy = new List<ISklep>();
        /// <summary>The shop named by setting Sklep.</summary>
        public static ISklep ProviderSklepowy;

        public static void doEvents()
        {
            Application.DoEvents();
        }

        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
                WczytajProfil(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory());
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            Application.EnableVisualStyles();
            Application.Run(new OknoGlowne());
            return 0;
        }

        /// <summary>
        /// Loads the profile's settings and the modules, and chooses the shop; throws when setting
        /// Sklep names no loaded shop.
        /// </summary>
        public static void WczytajProfil(string katalog)
        {
            Konfiguracja.WczytajProfil(katalog);
            Directory.SetCurrentDirectory(Konfiguracja.KatalogWybranegoProfilu);
            WczytajModuly(Path.GetDirectoryName(typeof(Program).Assembly.Location));
            ProviderSklepowy = Sklepy.FirstOrDefault(s => s.NazwaSklepu() == Konfiguracja.Sklep);
            if (ProviderSklepowy == null)
                throw new InvalidOperationException(string.Format("Ustawienie Sklep w {0} nie wskazuje żadnego ze sklepów: {1}",
                    Konfiguracja.PlikKonfiguracji, string.Join(", ", Sklepy.Select(s => s.NazwaSklepu()))));
        }

        /// <summary>Creates every public shop, provider and wholesaler class of the modules' assemblies.</summary>
        private static void WczytajModuly(string katalog)
        {
            Providerzy.Clear();
            ProvideryHurtowni.Clear();
            Sklepy.Clear();
            foreach (string plik in Directory.GetFiles(katalog, "*.dll"))
            {
                Type[] typy;
                try
                {
                    typy = Assembly.LoadFrom(plik).GetExportedTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type typ in typy.Where(t => t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
                {
                    if (typeof(ISklep).IsAssignableFrom(typ))
                        Sklepy.Add((ISklep)Activator.CreateInstance(typ));
                    else if (typeof(IProviderKsiegowy).IsAssignableFrom(typ))
                    {
                        var provider = (IProviderKsiegowy)Activator.CreateInstance(typ);
                        Providerzy[provider.Nazwa()] = provider;
                    }
                    else if (typeof(IProviderHurtowni).IsAssignableFrom(typ))
                        ProvideryHurtowni[typ.Name] = (IProviderHurtowni)Activator.CreateInstance(typ);
                }
            }
        }

        /// <summary>The enova context when enova starts the program; null when it runs on its own.</summary>
        public static Soneta.Business.Context EnovaContext;
    }
}
