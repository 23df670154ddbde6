/*
 * Encrypts and decrypts byte arrays with 128-bit AES in CBC mode, and puts a 32-byte header in
 * front of each ciphertext. A Key folds any string into 16 bytes. Encrypt builds a cipher with a
 * fresh random IV, encrypts the data, then prepends a Header that carries that IV. Decrypt parses
 * the header, rebuilds the cipher with the stored IV, and decrypts everything after the header.
 * IsEncrypted runs only the header check, so it tells whether bytes look framed, not whether they
 * would decrypt.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Prj.Cryptography {
    public static class AESUtil {
        /// <summary>
        /// Built from the UTF-16 little-endian bytes of a string; a default(Key) has null Bytes.
        /// </summary>
        public struct Key {
            public const int Size = 16;

            private static readonly byte[] KeyBase = {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            };

            private readonly byte[] Bytes;

            public Key(string keyString) {
                keyString = keyString ?? string.Empty;

                this.Bytes  = new byte[Size];
                byte[] src = Encoding.Unicode.GetBytes(keyString);
                // Short key strings are zero-padded to 16 bytes so the fold below visits every key
                // position at least once.
                if (src.Length < Size) {
                    Array.Resize(ref src, Size);
                }

                // Longer byte sequences wrap modulo 16 and XOR onto earlier positions; for
                // example, a 10-character string gives 20 bytes, and bytes 16 to 19 fold into
                // positions 0 to 3.
                for (int i = 0; i < src.Length; i++) {
                    this.Bytes[i % Size] ^= src[i];
                }

                for (int i = 0; i < this.Bytes.Length; i++) {
                    this.Bytes[i] ^= KeyBase[i];
                }
            }

            /// <summary>
            /// Returns a copy so callers cannot change the key's internal array; a default Key
            /// yields null.
            /// </summary>
            public static implicit operator byte[](Key key) {
                if (key.Bytes != null) {
                    byte[] dst = new byte[key.Bytes.Length];
                    Array.Copy(key.Bytes, dst, dst.Length);
                    return dst;
                }
                return null;
            }
        }

        /// <summary>
        /// Layout is 5 ASCII magic bytes, 3 ASCII version digits, the 16-byte IV and 8 zero bytes,
        /// for 32 bytes in all.
        /// </summary>
        private struct Header {
            public readonly string  Magic;
            public readonly int     Version;
            public readonly byte[]  IV;
            public readonly byte[]  Reserved;

            public static readonly string   SupportMagic = "mjmeh";
            /// <summary>
            /// Never assigned, so it holds 0 and GetBytes writes it as "000".
            /// </summary>
            public static readonly int      CurrentVersion;
            public static readonly int      Size = 32;

            public Header(byte[] iv) {
                this.Magic      = SupportMagic;
                this.Version    = CurrentVersion;
                this.IV         = iv.Clone() as byte[];
                this.Reserved   = new byte[8];
            }

            public byte[] GetBytes() {
                string magic = string.Format("{0}{1:D3}", this.Magic, this.Version);
                return Encoding.ASCII.GetBytes(magic).Concat(this.IV).Concat(new byte[8]).ToArray();
            }

            public static Header Read(byte[] data) {
                if (data == null) {
                    throw new ArgumentNullException("AESUtil.Header.Read : input data was null.");
                }
                if (data.Length < Size) {
                    throw new ArgumentException("AESUtil.Header.Read : input data size length was less than header size.");
                }

                // The fixed length of 5 matches SupportMagic; the version is then read at offset 5
                // and the IV at offset 8.
                string magic = Encoding.ASCII.GetString(data, 0, 5);
                if (string.IsNullOrEmpty(magic)) {
                    throw new NotSupportedException("AESUtil.Header.Read : illegal magic string.");
                }
                if (magic != SupportMagic) {
                    throw new NotSupportedException(string.Format("AESUtil.Header.Read : magic \"{0}\" not supported", magic));
                }

                string ver = Encoding.ASCII.GetString(data, magic.Length, 3);
                if (string.IsNullOrEmpty(ver)) {
                    throw new NotSupportedException("AESUtil.Header.Read : illegal version string.");
                }

                var version = 0;
                // Non-numeric version text is rejected, and a numeric version must equal
                // CurrentVersion exactly.
                if (int.TryParse(ver, out version)) {
                    if (version != Header.CurrentVersion) {
                        throw new NotSupportedException(string.Format("AESUtil.Header.Read : unknown version {0}", version));
                    }
                } else {
                    throw new NotSupportedException("AESUtil.Header.Read : illegal version format.");
                }

                // The reserved bytes 24 to 31 are never checked.
                var iv = data.Skip(8).Take(16).ToArray();
                return new Header(iv);
            }
        }

        public static byte[] Encrypt(byte[] plaintext, Key key) {
            var aes = createRijndaelManaged(key);
            // The header is built after the cipher because the IV only exists once
            // createRijndaelManaged has generated it.
            var cipher = encrypt(plaintext, aes);

            var header = new Header(aes.IV);
            var bytes = new byte[Header.Size + cipher.Length];
            Array.Copy(header.GetBytes(), bytes, Header.Size);
            Array.Copy(cipher, 0, bytes, Header.Size, cipher.Length);
            return bytes;
        }

        /// <summary>
        /// Every failure, whether a bad header, short input or a wrong key giving invalid PKCS7
        /// padding, is caught and returned as null, so callers cannot tell the causes apart.
        /// </summary>
        public static byte[] Decrypt(byte[] ciphertext, Key key) {
            try {
                var header = Header.Read(ciphertext);
                var aes = createRijndaelManaged(key, header.IV);
                return decrypt(ciphertext.Skip(Header.Size).ToArray(), aes);
            } catch (Exception) {
                return null;
            }
        }

        public static bool IsEncrypted(byte[] bytes) {
            try {
                Header.Read(bytes);
                return true;
            } catch {
                return false;
            }
        }

        private static byte[] encrypt(byte[] plaintext, RijndaelManaged aes) {
            byte[] ciphertext;
            using (var mem = new MemoryStream()) {
                using (var encryptor = new CryptoStream(mem, aes.CreateEncryptor(), CryptoStreamMode.Write)) {
                    encryptor.Write(plaintext, 0, plaintext.Length);
                    // FlushFinalBlock writes the padded last block, and reading mem before it
                    // would miss that block; the output length is the plaintext length rounded up
                    // to the next multiple of 16, with a full block added when it is already
                    // aligned, so 20 bytes become 32 and 16 become 32.
                    encryptor.FlushFinalBlock();
                    ciphertext = mem.ToArray();
                }
            }
            return ciphertext;
        }

        private static byte[] decrypt(byte[] ciphertext, RijndaelManaged aes) {
            byte[] plaintext;
            using (var mem = new MemoryStream()) {
                using (var decryptor = new CryptoStream(mem, aes.CreateDecryptor(), CryptoStreamMode.Write)) {
                    decryptor.Write(ciphertext, 0, ciphertext.Length);
                    // Padding is checked and stripped here, which is where a wrong key usually
                    // throws.
                    decryptor.FlushFinalBlock();
                    plaintext = mem.ToArray();
                }
            }
            return plaintext;
        }

        private static RijndaelManaged createRijndaelManaged(Key key, byte[] iv = null) {
            var aes = new RijndaelManaged();
            aes.BlockSize = 128;
            aes.KeySize   = 128;
            aes.Mode      = CipherMode.CBC;
            aes.Padding   = PaddingMode.PKCS7;

            // Only Encrypt passes no IV; Decrypt always supplies the IV taken from the header.
            if (iv == null) {
                aes.GenerateIV();
            } else {
                aes.IV = iv;
            }
            // Converts through the implicit operator to a copy of the 16 key bytes, matching
            // KeySize 128.
            aes.Key = key;

            return aes;
        }
    }
}
