using System.Collections;
using System.IO;
using System.Net;

namespace PelreLin.DranoVel.IO
{
    /// <summary>
    /// A small FTP client on the framework's FtpWebRequest: list the remote folder, remove a file,
    /// and upload or download a file (Open..., then Do... until it returns 0 or less).
    /// </summary>
    public class FTP
    {
        private readonly string server;
        private readonly NetworkCredential credential;
        private string transferLocal;
        private string transferRemote;
        private bool transferPending;

        public FTP(string server, string user, string password)
        {
            this.server = server;
            credential = new NetworkCredential(user, password);
        }

        /// <summary>Checks that the server answers a listing.</summary>
        public void Connect()
        {
            List();
        }

        public void Disconnect()
        {
            transferPending = false;
        }

        /// <summary>The entries of the remote folder, one line each (long form).</summary>
        public ArrayList List()
        {
            return ReadLines(WebRequestMethods.Ftp.ListDirectoryDetails);
        }

        /// <summary>The file names of the remote folder.</summary>
        public ArrayList ListFiles()
        {
            return ReadLines(WebRequestMethods.Ftp.ListDirectory);
        }

        public void RemoveFile(string remoteFile)
        {
            using (Request(remoteFile, WebRequestMethods.Ftp.DeleteFile).GetResponse())
            {
            }
        }

        public void OpenUpload(string localFile, string remoteFile, bool resume)
        {
            transferLocal = localFile;
            transferRemote = remoteFile;
            transferPending = true;
        }

        /// <summary>Sends the file opened by OpenUpload; returns the bytes sent, 0 when done.</summary>
        public long DoUpload()
        {
            if (!transferPending)
                return 0;
            transferPending = false;
            byte[] data = System.IO.File.ReadAllBytes(transferLocal);
            var request = Request(transferRemote, WebRequestMethods.Ftp.UploadFile);
            using (var stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (request.GetResponse())
            {
            }
            return data.Length;
        }

        public void OpenDownload(string remoteFile, string localFile)
        {
            transferLocal = localFile;
            transferRemote = remoteFile;
            transferPending = true;
        }

        /// <summary>Fetches the file opened by OpenDownload; returns the bytes received, 0 when done.</summary>
        public long DoDownload()
        {
            if (!transferPending)
                return 0;
            transferPending = false;
            using (var response = Request(transferRemote, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (var stream = response.GetResponseStream())
            using (var file = System.IO.File.Create(transferLocal))
            {
                stream.CopyTo(file);
                return file.Length;
            }
        }

        private FtpWebRequest Request(string remoteFile, string method)
        {
            var request = (FtpWebRequest)WebRequest.Create("ftp://" + server + "/" + remoteFile);
            request.Method = method;
            request.Credentials = credential;
            return request;
        }

        private ArrayList ReadLines(string method)
        {
            var lines = new ArrayList();
            using (var response = Request(string.Empty, method).GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    lines.Add(line);
            }
            return lines;
        }
    }
}
