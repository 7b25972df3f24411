/*
 * Registers a DependencyService hash helper that returns the Base64 text of the SHA-1 digest of
 * the input's UTF-16 little-endian bytes, so "A" is hashed as the bytes 41 00.
 */
using System;
using System.Text;
using PCLCrypto;

using static PCLCrypto.WinRTCrypto;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.SHA1))]

namespace Brironix.VelroDex.Common.Android
{
    public class SHA1 : Java.Lang.Object, ISHA1
    {
        public SHA1()
        {
        }

        public string CreateHash(string input)
        {
            IHashAlgorithmProvider sha1HashAlgorithm = HashAlgorithmProvider.OpenAlgorithm(PCLCrypto.HashAlgorithm.Sha1);
            byte[] src = Encoding.Unicode.GetBytes(input);
            byte[] hashedBytes = sha1HashAlgorithm.HashData(src);
            return Convert.ToBase64String(hashedBytes);
        }
    }
}
