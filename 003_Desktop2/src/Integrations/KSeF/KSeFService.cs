/*
 * Lazily created singleton that exposes the KSeF folder locations. Paths that depend on the
 * company are built by a KSeFClientService from the NIP returned by GetEffectiveNip. That NIP is
 * read from the database and kept for 60 seconds. Signal and QR paths come straight from BasePath.
 */
using System;
using System.IO;
using System.Linq;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Singleton z lokalizacjami plikow KSeF.
    /// </summary>
    public class KSeFService
    {
        private static readonly object _lock = new object();
        private static KSeFService _instance;
        private readonly KSeFClientService _client = new KSeFClientService();

        private KSeFService()
        {
        }

        public static KSeFService Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists.
                // The inner test stops two threads that both saw null from creating two instances.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                            _instance = new KSeFService();
                    }
                }
                return _instance;
            }
        }

        public bool IsEnabled => KSeFConfig.IsKSeFModeEnabled();

        public string Environment => KSeFConfig.GetEnvironment();

        public string BasePath => KSeFConfig.BasePath;

        /// <summary>
        /// NIP firmy z bazy, pamietany przez 60 sekund.
        /// </summary>
        private string _nipCache = "";
        private DateTime _nipCacheTime = DateTime.MinValue;

        public string GetEffectiveNip()
        {
            // profil bez firmy - brak NIP
            if (!Desktop2.Helpers.FeatureGate.ProfileFirm) return "";

            // The cached value is reused while less than 60 seconds have passed. A value read at
            // 10:00:00 is returned until just before 10:01:00.
            if (_nipCacheTime.AddSeconds(60) > DateTime.Now)
                return _nipCache;
            try
            {
                using var db = new global::FakturaData.FakturaDBContext();
                // The NIP comes from the first Podatnicy row. A missing row gives a null NIP,
                // which is passed to NormalizeNip.
                _nipCache = KSeFConfig.NormalizeNip(db.Podatnicy.FirstOrDefault()?.NIP);
            }
            catch { }
            // The timestamp is refreshed even when the query threw. In that case the previous NIP
            // is kept and the database is not queried again for 60 seconds.
            _nipCacheTime = DateTime.Now;
            return _nipCache;
        }

        public void InvalidateNipCache()
        {
            // Makes the next GetEffectiveNip call query the database again.
            _nipCacheTime = DateTime.MinValue;
        }

        // Sciezki zalezne od NIP firmy
        public string OutPath => _client.GetOutPath(GetEffectiveNip());

        /// <summary>
        /// Each of these properties calls GetEffectiveNip on every access, so they follow NIP
        /// changes once the cache expires.
        /// </summary>
        public string OutInfoPath => _client.GetOutInfoPath(GetEffectiveNip());

        public string OutErrorPath => _client.GetOutErrorPath(GetEffectiveNip());

        public string OutArchivePath => _client.GetOutArchivePath(GetEffectiveNip());

        public string InPath => _client.GetInPath(GetEffectiveNip());

        public string InArchivePath => _client.GetInArchivePath(GetEffectiveNip());

        public string InErrorPath => _client.GetInErrorPath(GetEffectiveNip());

        public string SignalPath => Path.Combine(BasePath, "signal");

        public string QrCodesPath => Path.Combine(BasePath, "qrcodes");

        public void EnsureDirectories()
        {
            _client.EnsureDirectories(GetEffectiveNip());

            // The qrcodes folder sits under BasePath and not under a NIP, so it is created here
            // rather than by the client.
            if (!Directory.Exists(QrCodesPath))
                Directory.CreateDirectory(QrCodesPath);
        }
    }
}
