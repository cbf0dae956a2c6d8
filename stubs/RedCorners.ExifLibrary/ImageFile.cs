// Replacement for the RedCorners.ExifLibrary package, which NuGet here does not serve: reads GPS from a JPEG with MetadataExtractor and writes it into the JPEG's Exif block.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace RedCorners.ExifLibrary
{
    public class ImageFile
    {
        private byte[] _daten;
        private (float latitude, float longitude)? _gps;

        public static ImageFile FromFile(string pfad)
        {
            var daten = File.ReadAllBytes(pfad);
            // Only JPEG data, which starts with FF D8, is accepted, and anything else throws. The
            // library also reads other image formats, such as TIFF and PNG.
            if (daten.Length < 4 || daten[0] != 0xFF || daten[1] != 0xD8)
            {
                throw new InvalidDataException("Keine JPEG-Datei: " + pfad);
            }
            return new ImageFile { _daten = daten };
        }

        public (float latitude, float longitude)? GetGPSCoords()
        {
            if (_gps.HasValue)
            {
                return _gps;
            }
            var ort = ImageMetadataReader.ReadMetadata(new MemoryStream(_daten)).OfType<GpsDirectory>().FirstOrDefault()?.GetGeoLocation();
            return ort == null ? ((float, float)?)null : ((float)ort.Latitude, (float)ort.Longitude);
        }

        public void SetGPSCoords(float latitude, float longitude)
        {
            _gps = (latitude, longitude);
        }

        /// <summary>
        /// Only coordinates given to SetGPSCoords are written. The library's Save writes back its
        /// whole set of Exif properties, which this stub has no way to edit.
        /// </summary>
        public void Save(string pfad)
        {
            if (_gps.HasValue)
            {
                _daten = MitGps(_daten, _gps.Value.latitude, _gps.Value.longitude);
            }
            File.WriteAllBytes(pfad, _daten);
        }

        // The old TIFF block stays as it is (so all its offsets stay valid); a copy of IFD0 with a
        // new GPS pointer and the GPS IFD are appended, and the header is pointed at the new IFD0.
        private static byte[] MitGps(byte[] jpeg, float lat, float lon)
        {
            int pos = 2, exifPos = -1, exifLaenge = 0, einfuegen = 2;
            while (pos + 4 <= jpeg.Length && jpeg[pos] == 0xFF)
            {
                int marker = jpeg[pos + 1], laenge = (jpeg[pos + 2] << 8) | jpeg[pos + 3];
                if (marker == 0xDA || marker == 0xD9) break;
                if (marker == 0xE1 && laenge >= 8 && Encoding.ASCII.GetString(jpeg, pos + 4, 6) == "Exif\0\0")
                {
                    exifPos = pos;
                    exifLaenge = laenge + 2;
                    break;
                }
                if (marker == 0xE0 && pos == 2) einfuegen = pos + laenge + 2;
                pos += laenge + 2;
            }

            var tiff = exifPos >= 0
                ? jpeg.Skip(exifPos + 10).Take(exifLaenge - 10).ToList()
                : new List<byte> { 0x4D, 0x4D, 0, 0x2A, 0, 0, 0, 0 };
            bool be = tiff[0] == 0x4D;
            int Lies(int o, int n) => Enumerable.Range(0, n).Aggregate(0, (w, i) => (w << 8) | tiff[be ? o + i : o + n - 1 - i]);
            byte[] Zahl(long w, int n) => Enumerable.Range(0, n).Select(i => (byte)(w >> (8 * (be ? n - 1 - i : i)))).ToArray();

            var eintraege = new List<byte[]>();
            int ifd0 = Lies(4, 4), naechstes = 0;
            if (ifd0 != 0)
            {
                int anzahl = Lies(ifd0, 2);
                for (int i = 0; i < anzahl; i++)
                {
                    eintraege.Add(tiff.Skip(ifd0 + 2 + 12 * i).Take(12).ToArray());
                }
                naechstes = Lies(ifd0 + 2 + 12 * anzahl, 4);
            }
            int Tag(byte[] e) => be ? (e[0] << 8) | e[1] : (e[1] << 8) | e[0];
            eintraege.RemoveAll(e => Tag(e) == 0x8825);

            if (tiff.Count % 2 == 1) tiff.Add(0);
            int neuesIfd0 = tiff.Count, gpsIfd = neuesIfd0 + 2 + 12 * (eintraege.Count + 1) + 4, werte = gpsIfd + 2 + 12 * 5 + 4;
            byte[] Eintrag(int tag, int typ, int anzahl, byte[] wert) => Zahl(tag, 2).Concat(Zahl(typ, 2)).Concat(Zahl(anzahl, 4)).Concat(wert.Concat(new byte[4]).Take(4)).ToArray();
            eintraege.Add(Eintrag(0x8825, 4, 1, Zahl(gpsIfd, 4)));

            tiff.AddRange(Zahl(eintraege.Count, 2));
            tiff.AddRange(eintraege.OrderBy(Tag).SelectMany(e => e));
            tiff.AddRange(Zahl(naechstes, 4));
            tiff.AddRange(Zahl(5, 2));
            tiff.AddRange(Eintrag(0, 1, 4, new byte[] { 2, 2, 0, 0 }));
            tiff.AddRange(Eintrag(1, 2, 2, new[] { (byte)(lat < 0 ? 'S' : 'N') }));
            tiff.AddRange(Eintrag(2, 5, 3, Zahl(werte, 4)));
            tiff.AddRange(Eintrag(3, 2, 2, new[] { (byte)(lon < 0 ? 'W' : 'E') }));
            tiff.AddRange(Eintrag(4, 5, 3, Zahl(werte + 24, 4)));
            tiff.AddRange(Zahl(0, 4));
            foreach (var wert in new[] { lat, lon })
            {
                double v = Math.Abs((double)wert), grad = Math.Floor(v), minuten = Math.Floor((v - grad) * 60);
                double sekunden = Math.Round(((v - grad) * 60 - minuten) * 60 * 10000);
                foreach (var (z, n) in new[] { (grad, 1), (minuten, 1), (sekunden, 10000) })
                {
                    tiff.AddRange(Zahl((long)z, 4));
                    tiff.AddRange(Zahl(n, 4));
                }
            }
            var kopf = Zahl(neuesIfd0, 4);
            for (int i = 0; i < 4; i++) tiff[4 + i] = kopf[i];

            int segmentLaenge = tiff.Count + 8;
            if (segmentLaenge > 0xFFFF) throw new InvalidOperationException("Exif-Block zu groß");
            var app1 = new byte[] { 0xFF, 0xE1, (byte)(segmentLaenge >> 8), (byte)segmentLaenge }.Concat(Encoding.ASCII.GetBytes("Exif\0\0")).Concat(tiff);
            return exifPos >= 0
                ? jpeg.Take(exifPos).Concat(app1).Concat(jpeg.Skip(exifPos + exifLaenge)).ToArray()
                : jpeg.Take(einfuegen).Concat(app1).Concat(jpeg.Skip(einfuegen)).ToArray();
        }
    }
}
