// Stand-in for PCLCrypto: WinRTCrypto.HashAlgorithmProvider, handing the hashing to System.Security.Cryptography.
using System;
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum HashAlgorithm { Md5, Sha1, Sha256, Sha384, Sha512 }

    public interface IHashAlgorithmProvider
    {
        HashAlgorithm Algorithm { get; }
        int HashLength { get; }
        byte[] HashData(byte[] data);
    }

    public interface IHashAlgorithmProviderFactory { IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm); }

    public static class WinRTCrypto
    {
        public static IHashAlgorithmProviderFactory HashAlgorithmProvider { get; } = new Factory();

        class Factory : IHashAlgorithmProviderFactory { public IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm) => new Provider(algorithm); }

        class Provider : IHashAlgorithmProvider
        {
            public Provider(HashAlgorithm algorithm) { Algorithm = algorithm; }
            public HashAlgorithm Algorithm { get; }
            public int HashLength => HashData(Array.Empty<byte>()).Length;
            public byte[] HashData(byte[] data) => Algorithm switch
            {
                HashAlgorithm.Md5 => MD5.HashData(data),
                HashAlgorithm.Sha1 => SHA1.HashData(data),
                HashAlgorithm.Sha256 => SHA256.HashData(data),
                HashAlgorithm.Sha384 => SHA384.HashData(data),
                _ => SHA512.HashData(data),
            };
        }
    }
}
