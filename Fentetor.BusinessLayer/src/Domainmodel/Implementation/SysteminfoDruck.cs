/*
 * Immutable set of system details for printing: product, licensee, current user, version, a minute
 * mode flag and a logo image.
 */
using Fentetor.Utils;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public sealed class SysteminfoDruck
    {
        public SysteminfoDruck(string produktname, string lizenznehmer, string aktuellerBenutzer, string version, bool inEchtzeitminuten, byte[] firmenlogo)
        {
            // The four strings go through Check.NotNull before any property is set. firmenlogo is
            // not checked, and its array is stored by reference, so the caller can still change
            // its bytes.
            Check.NotNull(produktname, nameof(produktname));
            Check.NotNull(lizenznehmer, nameof(lizenznehmer));
            Check.NotNull(aktuellerBenutzer, nameof(aktuellerBenutzer));
            Check.NotNull(version, nameof(version));
            Produktname = produktname;
            Lizenznehmer = lizenznehmer;
            AktuellerBenutzer = aktuellerBenutzer;
            Version = version;
            InEchtzeitminuten = inEchtzeitminuten;
            Firmenlogo = firmenlogo;
        }

        public string Produktname { get; }

        public string Lizenznehmer { get; }

        public string AktuellerBenutzer { get; }

        public string Version { get; }

        public bool InEchtzeitminuten { get; }

        public byte[] Firmenlogo { get; }
    }
}
