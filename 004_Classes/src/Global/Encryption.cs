using System.Linq;
using AZCopyStorage.ConfigBlob.Common;

namespace Global
{
    /// <summary>
    /// Formatos cifrados de los archivos .sys y de las contraseñas guardadas. Cada valor usa el AES de
    /// AESHelper con su llave por omisión; la misma entrada da siempre el mismo texto cifrado, por eso
    /// los ids cifrados se pueden comparar tal cual.
    /// </summary>
    public static class Encryption
    {
        #region Cifrado AES
        public static string Encrypt(string text)
        {
            return AESHelper.Encrypt(text);
        }

        /// <summary>
        /// Descifra un valor de un archivo .sys.
        /// </summary>
        public static string Decrypt(string text)
        {
            return AESHelper.Decrypt(text);
        }

        /// <summary>
        /// Descifra un archivo .sys completo o una contraseña guardada en Base64.
        /// </summary>
        public static string DecryptAES(string text)
        {
            return AESHelper.Decrypt(text);
        }
        #endregion

        #region Formato anterior
        /// <summary>
        /// Formato reversible anterior de las contraseñas guardadas: el texto al revés.
        /// </summary>
        public static string DecryptReverse(string text)
        {
            return new string(text.Reverse().ToArray());
        }
        #endregion
    }
}
