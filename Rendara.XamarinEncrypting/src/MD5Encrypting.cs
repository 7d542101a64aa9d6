/*
 * Hashes text into a lowercase hex MD5 digest. The keyed Encrypt ignores its key, and both Decrypt
 * methods throw because a digest cannot be reversed. Each instance owns one hash provider,
 * released through Dispose.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Rendara.XamarinEncryptingBase;

namespace Rendara.XamarinEncrypting
{
    public class MD5Encrypting : IEncrypting, IDisposable
    {
        private MD5CryptoServiceProvider _MD5;
        private bool _disposed = false;

        public MD5Encrypting()
        {
            this._MD5 = new MD5CryptoServiceProvider();
        }

        public eType Type => eType.MD5;

        public string Encrypt(string value)
        {
            // Null is hashed as the empty string, so null and "" give the same digest.
            if (value == null)
            {
                value = "";
            }

            string Result = "";

            //--> As stringas pavercia i baitu seka

            byte[] InputBytes = UTF8Encoding.UTF8.GetBytes(value);

            //--> Generuojamas MD5 kai eilute yra paverciama i baitu masyva

            InputBytes = this._MD5.ComputeHash(InputBytes);

            //--> baitu masyvs vel imamas i stringa

            for (int a = 0; a <= InputBytes.Length - 1; a++)
            {
                // "x2" writes each byte as two hex digits, so byte 10 becomes "0a" and the 16-byte
                // digest yields 32 characters.
                Result = Result + InputBytes[a].ToString("x2").ToLower();
            }

            return Result;
        }

        public string Decrypt(string value)
        {
            throw new NotSupportedException();
        }

        public string Encrypt(string value, string key)
        {
            return this.Encrypt(value);
        }

        public string Decrypt(string value, string key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Being explicit, Dispose is reachable only through an IDisposable reference or a using
        /// block.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true /*disposing*/ );
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated disposal returns here and does nothing.
            if (this._disposed) return;

            if (disposing)
                this._MD5?.Dispose();

            this._disposed = true;
        }

    }
}
