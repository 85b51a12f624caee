/*
 * Carries the input path, output path and password to CryptionService.EncryptFile and DecryptFile,
 * and receives the decrypted bytes. Every field starts as an empty string or an empty array, not
 * null.
 */
namespace PelreLin.DranoVel.Security.Cryption
{
    public class FileConfig
    {
        private string openFilePath = "";
        /// <summary>
        /// 待加解密文件
        /// </summary>
        public string OpenFilePath { get { return openFilePath; } set { openFilePath = value; } }

        private string saveFilePath = "";
        /// <summary>
        /// 保存路径
        /// </summary>
        public string SaveFilePath { get { return saveFilePath; } set { saveFilePath = value; } }

        /// <summary>
        /// 密码
        /// </summary>
        private string password = "";
        public string Password { get { return password; } set { password = value; } }

        /// <summary>
        /// DecryptFile stores its result here, and EncryptFile does not read it.
        /// </summary>
        private byte[] datas = new byte[0];
        /// <summary>
        /// 解密后写入内存
        /// </summary>
        public byte[] Datas { get { return datas; } set { datas = value; } }
    }
}
