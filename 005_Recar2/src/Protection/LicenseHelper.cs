/*
 * Reads and writes protected license files that hold a LicenseConstraints object. SaveLicense
 * writes a one-byte-length ASCII header name, then serializes the constraints to XML under a
 * License node. CreateCryptoStream compresses, encrypts and signs that XML, and prefixes a
 * marshalled Header struct that records the signature and data lengths; the whole package is then
 * encrypted again. GetLicenseConstraints undoes these steps in reverse order: ReadString, outer
 * decryption, CreateDecryptStream, then XML loading. Both symmetric layers use the eight-byte key
 * from GetSymmetricKey, so reading needs only the public key, while writing takes the full key
 * XML, which CreateCryptoStream loads before signing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Dalledor.Diagnostics.Logs;
using Dalledor.Storage;
using Dalledor.Storage.Xml;
using Dalledor.Verify;

namespace Recar2.Protection
{
    internal static class LicenseHelper
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(LicenseHelper));

        /// <summary>
        /// Takes both values from one new Encoder, so they belong together: the XML goes to
        /// SaveLicense and the public key to the GetLicenseConstraints overloads.
        /// </summary>
        public static string GenerateKeysAsXml(out string publicKey)
        {
            using (Encoder encoder = new Encoder())
            {
                publicKey = encoder.GetPublicKey();
                return encoder.GetKeysAsXml();
            }
        }

        public static LicenseConstraints GetLicenseConstraints(Stream stream, string publicKey, out string headerName)
        {
            Argument.IsNotNull(stream, "stream");
            Argument.IsNotNull(publicKey, "publicKey");

            // The header name is read first because SaveLicense stores it in plain form ahead of
            // the encrypted part, so the stream must be positioned at that name.
            headerName = ReadString(stream);

            // If the License node holds neither constraints node, this object, built with false,
            // is returned unchanged instead of raising an error.
            LicenseConstraints constraints = new LicenseConstraints(false);
            
            // The outer layer is removed first, and its output feeds CreateDecryptStream, which
            // throws FormatException when the signature does not match.
            using (Stream upperStream = Encoder.Decrypt(stream, GetSymmetricKey(publicKey)))
            using (Stream stream2 = CreateDecryptStream(upperStream, publicKey))
            {
                XmlDataFormat.DeserializeFrom(stream2, XmlReaderContext.Default, storageReader =>
                {
                    var licenceStorage = storageReader.GetChildStorage("License");

                    // "Constraints" is tried first and "Constrains" only when it is absent,
                    // matching the two node names SaveLicense writes depending on oldVersion.
                    IObjectStorageReader constrainsStorage = licenceStorage.TryGetChildStorage("Constraints");

                    if (constrainsStorage != null)
                    {
                        constraints.Load(constrainsStorage);
                        return;
                    }

                    constrainsStorage = licenceStorage.TryGetChildStorage("Constrains");

                    if (constrainsStorage != null)
                    {
                        constraints.Load(constrainsStorage);
                    }
                });
            }

            return constraints;
        }

        public static LicenseConstraints GetLicenseConstraintsFromFile(string filename, string publicKey, out string headerName)
        {
            using (Stream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return GetLicenseConstraints(fs, publicKey, out headerName);
            }
        }

        public static LicenseConstraints GetLicenseConstraintsFromResource(string resourceName, string publicKey, out string name)
        {
            // GetManifestResourceStream returns null for an unknown name, and that null then
            // reaches the stream null check in GetLicenseConstraints.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                return GetLicenseConstraints(stream, publicKey, out name);
            }
        }

        public static void SaveLicense(Stream stream, LicenseConstraints constrains, string keysAsXml, string headerName, bool oldVersion = false)
        {
            Argument.IsNotNull(headerName, "headerName");

            // Names longer than 255 ASCII bytes are cut to 255 by WriteString.
            WriteString(stream, headerName);

            using (MemoryStream licenseStream = new MemoryStream())
            {
                XmlDataFormat.SerializeTo(licenseStream, XmlWriterContext.Default, storageWriter =>
                {
                    var licenseStorage = storageWriter.BeginChildObject("License");
                    var constrainsStorage = licenseStorage.BeginChildObject(oldVersion ? "Constrains" : "Constraints");

                    constrains.Save(constrainsStorage);

                    licenseStorage.EndChildObject(constrainsStorage);
                    storageWriter.EndChildObject(licenseStorage);
                });

                // Rewinds the buffer so that CreateCryptoStream, which copies from the current
                // position, reads the XML from its start.
                licenseStream.Seek(0, SeekOrigin.Begin);

                // The inner layer uses the full key XML, while the outer key comes from the public
                // key extracted from that same XML, which is the key a reader derives from the
                // public key it is given.
                using (Stream upperStream = CreateCryptoStream(licenseStream, keysAsXml))
                using (Stream outStream = Encoder.Encrypt(stream, GetSymmetricKey(Encoder.GetPublicKey(keysAsXml))))
                {
                    upperStream.CopyTo(outStream);
                }
            }
        }

        public static void SaveLicense(string filename, LicenseConstraints constrains, string keysAsXml, string headerName, bool oldVersion = false)
        {
            using (Stream fs = File.Create(filename))
            {
                SaveLicense(fs, constrains, keysAsXml, headerName, oldVersion);

                Log.InfoFormat("Saved license: {0}.", filename);
            }
        }

        /// <summary>
        /// Reads the rest of stream, encodes it with Encode and signs the encoded bytes. It returns
        /// a new MemoryStream, rewound to 0, holding Header, signature and data in that order;
        /// disposing it is up to the caller.
        /// </summary>
        public static Stream CreateCryptoStream(Stream stream, string xmlKeys)
        {
            Argument.IsNotNull(stream, "stream");

            using (Encoder encoder = new Encoder())
            {
                encoder.SetKeysAsXml(xmlKeys);

                using (MemoryStream dataStream = new MemoryStream())
                {
                    stream.CopyTo(dataStream);

                    byte[] dataArray = Encode(encoder, dataStream.ToArray());

                    byte[] signature = encoder.GetSignature(dataArray);

                    Header header = new Header();

                    // Of these fields, only HashLenght and DataLenght are read back, by
                    // CreateDecryptStream, to split the signature from the data.
                    header.HashAlgorithm = "SHA256";
                    header.CSP = "DES";
                    header.SymmetricKeyLenghtBits = 64;
                    header.HashLenght = signature.Length;
                    header.DataLenght = dataArray.Length;

                    MemoryStream ms = new MemoryStream();

                    WriteStruct(ms, header);
                    ms.Write(signature, 0, signature.Length);
                    ms.Write(dataArray, 0, dataArray.Length);
                    ms.Seek(0, SeekOrigin.Begin);

                    return ms;
                }
            }
        }

        /// <summary>
        /// Buffers the whole input, reads Header with ReadStruct, then takes HashLenght signature
        /// bytes and DataLenght data bytes. The signature is checked on the still-encrypted bytes
        /// before Decode runs, mirroring CreateCryptoStream, which signs after encoding.
        /// </summary>
        public static Stream CreateDecryptStream(Stream stream, string publicKey)
        {
            using (Encoder encoder = new Encoder(publicKey))
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                ms.Seek(0, SeekOrigin.Begin);

                Header header = ReadStruct<Header>(ms);

                byte[] signature = new byte[header.HashLenght];
                ms.Read(signature, 0, signature.Length);

                byte[] dataArray = new byte[header.DataLenght];
                ms.Read(dataArray, 0, dataArray.Length);

                // check data integrity
                if (!encoder.VerifySignature(dataArray, signature))
                    throw new FormatException("Wrong signature.");

                byte[] pBuf = Decode(encoder, dataArray);

                return new MemoryStream(pBuf);
            }
        }

        /// <summary>
        /// Compression comes before encryption. The compress stream is closed before rewinding so
        /// that its complete output is in pszStream, and the encryption key is the first eight
        /// bytes of the encoder's public key.
        /// </summary>
        private static byte[] Encode(Encoder encoder, byte[] data)
        {
            using (MemoryStream pszStream = new MemoryStream())
            {
                using (Stream pStream = Encoder.CreateCompressStream(pszStream))
                {
                    pStream.Write(data, 0, data.Length);
                }

                pszStream.Seek(0, SeekOrigin.Begin);

                using (MemoryStream pszOut = new MemoryStream())
                {
                    using (Stream out_pStream = Encoder.Encrypt(pszOut, GetSymmetricKey(encoder.GetPublicKey())))
                    {
                        pszStream.CopyTo(out_pStream);
                    }

                    return pszOut.ToArray();
                }
            }
        }

        /// <summary>
        /// Reverses Encode: it decrypts with the same public-key-derived key, decompresses, and
        /// collects the result into a new array.
        /// </summary>
        private static byte[] Decode(Encoder encoder, byte[] data)
        {
            byte[] symNask = GetSymmetricKey(encoder.GetPublicKey());

            using (MemoryStream memoryStream = new MemoryStream(data))
            using (Stream output = Encoder.Decrypt(memoryStream, symNask))
            using (Stream stream2 = Encoder.CreateDecompressStream(output))
            using (MemoryStream outputMemoryStream = new MemoryStream())
            {
                stream2.CopyTo(outputMemoryStream);

                return outputMemoryStream.ToArray();
            }
        }

        /// <summary>
        /// The key is the first eight ASCII bytes of the public key text, which gives the 64 bits
        /// recorded in Header. If the text is shorter than eight bytes, Buffer.BlockCopy throws
        /// ArgumentException. Non-ASCII characters become '?' before copying.
        /// </summary>
        private static byte[] GetSymmetricKey(string publickKey)
        {
            byte[] buf = Encoding.ASCII.GetBytes(publickKey);

            byte[] key = new byte[8];

            Buffer.BlockCopy(buf, 0, key, 0, key.Length);

            return key;
        }

        private static string ReadString(Stream stream)
        {
            // The first byte gives the length, 0 to 255, and that many ASCII bytes follow, which
            // is the layout WriteString produces.
            int strlen = stream.ReadByte();

            byte[] buf = new byte[strlen];
            stream.Read(buf, 0, buf.Length);

            return Encoding.ASCII.GetString(buf);
        }

        private static void WriteString(Stream stream, string name)
        {
            byte[] buf = Encoding.ASCII.GetBytes(name);

            byte len = buf.Length > 0xff ? (byte)0xff : (byte)buf.Length;

            stream.WriteByte(len);
            stream.Write(buf, 0, len);
        }

        private static T ReadStruct<T>(Stream stream) where T : struct
        {
            // Reads Marshal.SizeOf(T) bytes and pins the buffer so PtrToStructure can copy from
            // its address; the handle is freed immediately afterwards.
            byte[] buf = new byte[Marshal.SizeOf(typeof(T))];

            stream.Read(buf, 0, buf.Length);

            GCHandle h = GCHandle.Alloc(buf, GCHandleType.Pinned);
            T ret = (T)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(T));
            h.Free();

            return ret;
        }

        private static void WriteStruct<T>(Stream stream, T structure) where T : struct
        {
            // Marshals the struct into a pinned buffer of its unmanaged size and writes those
            // bytes, which is the layout ReadStruct expects.
            byte[] buf = new byte[Marshal.SizeOf(structure)];

            GCHandle h = GCHandle.Alloc(buf, GCHandleType.Pinned);
            IntPtr memoryPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(buf, 0);
            Marshal.StructureToPtr(structure, memoryPtr, true);
            h.Free();

            stream.Write(buf, 0, buf.Length);
        }
    }
}
