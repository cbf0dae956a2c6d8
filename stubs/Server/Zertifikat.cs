// Self-signed HTTPS certificate of the server replacement for "localhost", 127.0.0.1 and ::1, made at every start.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Fentetor.Server
{
	public static class Zertifikat
	{
		/// <summary>
		/// Makes the certificate and writes its public part as PEM to pemPfad (if given), so clients can trust it.
		/// </summary>
		public static X509Certificate2 Erzeuge(string pemPfad)
		{
			using (RSA rsa = RSA.Create(2048))
			{
				var anfrage = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				var san = new SubjectAlternativeNameBuilder();
				san.AddDnsName("localhost");
				san.AddIpAddress(IPAddress.Loopback);
				san.AddIpAddress(IPAddress.IPv6Loopback);
				anfrage.CertificateExtensions.Add(san.Build());
				// Own trust anchor, like `openssl req -x509`: CA flag set, so it can stand in SSL_CERT_FILE.
				anfrage.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
				anfrage.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.KeyCertSign, true));
				anfrage.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
				anfrage.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(anfrage.PublicKey, false));

				DateTimeOffset jetzt = DateTimeOffset.UtcNow;
				using (X509Certificate2 zertifikat = anfrage.CreateSelfSigned(jetzt.AddDays(-1), jetzt.AddYears(2)))
				{
					if (!string.IsNullOrEmpty(pemPfad))
					{
						File.WriteAllText(pemPfad, zertifikat.ExportCertificatePem() + "\n");
					}

					// Round trip through PKCS#12 so Kestrel gets a certificate with a persisted private key.
					return X509CertificateLoader.LoadPkcs12(zertifikat.Export(X509ContentType.Pkcs12), null);
				}
			}
		}
	}
}
