// Stand-in for PushSharp (not served): the APNS environment and the application's certificate.
using System;

namespace PushSharp.Apple
{
    public class ApnsConfiguration
    {
        public enum ApnsServerEnvironment
        {
            Sandbox,
            Production
        }

        public ApnsConfiguration(ApnsServerEnvironment serverEnvironment, byte[] certificateData, string certificateFilePwd)
            : this(serverEnvironment, certificateData, certificateFilePwd, true)
        {
        }

        /// <summary>
        /// Ignores validateIsApnsCertificate and never loads the bytes as a certificate, unlike
        /// PushSharp, which checks for an APNS certificate when asked.
        /// </summary>
        public ApnsConfiguration(ApnsServerEnvironment serverEnvironment, byte[] certificateData, string certificateFilePwd, bool validateIsApnsCertificate)
        {
            if (certificateData == null || certificateData.Length == 0)
            {
                throw new ArgumentException("No certificate data", nameof(certificateData));
            }
            ServerEnvironment = serverEnvironment;
            CertificateData = certificateData;
            CertificateFilePassword = certificateFilePwd;
        }

        public ApnsServerEnvironment ServerEnvironment { get; }
        public byte[] CertificateData { get; }
        public string CertificateFilePassword { get; }
    }
}
