/*
 * Contract for listing a user's stored files, downloading, sharing and uploading files, reading a
 * user's storage space and looking up an FTP address by code; each has an overload taking an
 * HttpClientHandler.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using PelreLin.DranoVel.Web.Models;

namespace PelreLin.DranoVel.Web.Interface
{
    interface IFiles
    {
        Task<List<FileOnStorage>> GetUserFiles(string userId, string type = "");
        /// <summary>
        /// The handler goes first in this overload alone because the optional type parameter has to
        /// stay last.
        /// </summary>
        Task<List<FileOnStorage>> GetUserFiles(HttpClientHandler httpClientHandler, string userId, string type = "");
        Task<byte[]> DownloadFile(DownloadFileModel data);
        Task<byte[]> DownloadFile(DownloadFileModel data, HttpClientHandler httpClientHandler);
        Task<string> ShareFile(ShareFileModel data);
        Task<string> ShareFile(ShareFileModel data, HttpClientHandler httpClientHandler);
        Task<FileOperationResult> UploadFile(UploadFileModel data);
        Task<FileOperationResult> UploadFile(UploadFileModel data, HttpClientHandler httpClientHandler);
        Task<long> GetUserFileStorageSpace(string userId);
        Task<long> GetUserFileStorageSpace(string userId, HttpClientHandler httpClientHandler);
        Task<string> GetFtpIP(string code);
        Task<string> GetFtpIP(string code, HttpClientHandler httpClientHandler);
    }
}
