/*
 * Keeps a device's certificate settings in two parts. The client part holds certificate files
 * under parameter numbers and refuses the same name and extension under two different numbers. The
 * server part holds a trust list and an optional list of certificate descriptions. Its copy
 * constructor rebuilds both lists from fresh CertificateItem copies. CertificationInformation
 * bundles one of each, both created empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// A new instance starts with both parts created, never null, though the setters can later
    /// replace either one.
    /// </summary>
    public class CertificationInformation
    {
        public CertificationInformation()
        {
            this.MqttCertification = new ClientCertification();
            this.OpcuaCertification = new ServerCertification();
        }

        public ClientCertification MqttCertification { get; set; }
        public ServerCertification OpcuaCertification { get; set; }
    }

    public sealed class ClientCertification
    {
        /// <summary>
        /// Keyed by parameter number, so at most one file is held per number; storing again under a
        /// number replaces its file.
        /// </summary>
        private Dictionary<uint, FileStruct> _certificateParamNoFileMap;

        public ClientCertification()
        {
            this._certificateParamNoFileMap = new Dictionary<uint, FileStruct>();
        }

        internal ClientCertification(ClientCertification certification)
        {
            // The clone holds its own dictionary of the same files, so adding or removing on
            // either copy leaves the other as it was.
            this._certificateParamNoFileMap = new Dictionary<uint, FileStruct>(certification._certificateParamNoFileMap);
        }

        public bool HasClientCertification
        {
            // True once at least one file is stored, under any parameter number.
            get { return this._certificateParamNoFileMap.Any(); }
        }

        public ClientCertification Clone()
        {
            return new ClientCertification(this);
        }

        /// <summary>
        /// Only entries under other parameter numbers are checked. A name and extension already
        /// stored under a different number fails with FileNameDuplicate and nothing changes, while
        /// under the same number the file is replaced. For example, with "a"/"crt" under 5, adding
        /// "a"/"crt" under 5 replaces it, but under 6 it fails. The comparison uses string Equals,
        /// so it is case-sensitive.
        /// </summary>
        public MyResult AddCertificate(uint paramNo, string fileName, string extension, byte[] fileByteArray)
        {
            foreach (var pair in this._certificateParamNoFileMap)
            {
                if (pair.Key == paramNo)
                {
                    continue;
                }

                if (pair.Value.FileName.Equals(fileName) && pair.Value.Extension.Equals(extension))
                {
                    return MyResult.Failure(Message.FileNameDuplicate);
                }
            }

            if (this._certificateParamNoFileMap.ContainsKey(paramNo))
            {
                this._certificateParamNoFileMap[paramNo] = new FileStruct(fileName, extension, fileByteArray);
            }
            else
            {
                this._certificateParamNoFileMap.Add(paramNo, new FileStruct(fileName, extension, fileByteArray));
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Returns null when nothing is stored under the number, so callers must check before
        /// reading the file data.
        /// </summary>
        public FileStruct GetCertificationFile(uint paramNo)
        {
            if (this._certificateParamNoFileMap.ContainsKey(paramNo))
            {
                return this._certificateParamNoFileMap[paramNo];
            }

            return null;
        }

        public void RemoveCertificationFile(uint paramNo)
        {
            // The check makes removing a number without a file a no-op.
            if (this._certificateParamNoFileMap.ContainsKey(paramNo))
            {
                this._certificateParamNoFileMap.Remove(paramNo);
            }
        }

        public void RemoveAllCertificationFile()
        {
            this._certificateParamNoFileMap.Clear();
        }
    }

    /// <summary>
    /// All properties are get-only, so a stored entry is changed only by adding a new FileStruct
    /// under the same number.
    /// </summary>
    public sealed class FileStruct
    {
        public FileStruct(string fileName, string extension, byte[] fileDataByteArray)
        {
            this.FileName = fileName;
            this.FileDataByteArray = fileDataByteArray;
            this.Extension = extension;
        }

        public string FileName { get; }
        public string Extension { get; }
        public byte[] FileDataByteArray { get; }
    }

    public class CertificateItem
    {
        public CertificateItem()
        {
            this.Id = Guid.NewGuid();
            this.IsEnabled = false;
        }

        /// <summary>
        /// Copies the descriptive fields but gives the copy a new Id and resets IsEnabled to false,
        /// so a copy never keeps the source's identity or enabled state.
        /// </summary>
        public CertificateItem(CertificateItem certificateItem)
        {
            this.Id = Guid.NewGuid();
            this.IsEnabled = false;
            this.CommonName = certificateItem.CommonName;
            this.Organization = certificateItem.Organization;
            this.CertificateFileName = certificateItem.CertificateFileName;
            this.ST = certificateItem.ST;
            this.L = certificateItem.L;
            this.OU = certificateItem.OU;
            this.IsKnown = certificateItem.IsKnown;
        }

        public Guid Id { get; private set; }
        public bool IsEnabled { get; set; }
        public string CommonName { get; set; }
        public string Organization { get; set; }
        public string CertificateFileName { get; set; }
        public string ST { get; set; }
        public string L { get; set; }
        public string OU { get; set; }
        public bool IsKnown { get; set; }
    }

    public class ServerCertification
    {
        public ServerCertification()
        {
            this.TrustList = new ObservableCollectionEx<CertificateItem>();
            this.OptionalList = new ObservableCollectionEx<CertificateItem>();
        }

        /// <summary>
        /// Each list is filled with copies made by CertificateItem's copy constructor. The new
        /// lists therefore hold new items, with new Ids and IsEnabled false, in the source's order.
        /// </summary>
        public ServerCertification(ServerCertification certificationManager)
        {
            this.TrustList = new ObservableCollectionEx<CertificateItem>();
            this.OptionalList = new ObservableCollectionEx<CertificateItem>();

            foreach (var certificateItem in certificationManager.TrustList)
            {
                var newCertificateItem = new CertificateItem(certificateItem);
                this.TrustList.Add(newCertificateItem);
            }
            foreach (var certificateItem in certificationManager.OptionalList)
            {
                var newCertificateItem = new CertificateItem(certificateItem);
                this.OptionalList.Add(newCertificateItem);
            }
        }

        public ObservableCollectionEx<CertificateItem> TrustList { get; set; }
        public ObservableCollectionEx<CertificateItem> OptionalList { get; set; }

        /// <summary>
        /// Adds the item itself, not a copy, so later edits to it show in the list; no duplicate
        /// check is made.
        /// </summary>
        public void AddCertificateItemToTrustList(CertificateItem certificateItem)
        {
            this.TrustList.Add(certificateItem);
        }

        public void AddCertificateItemToOptionalList(CertificateItem certificateItem)
        {
            this.OptionalList.Add(certificateItem);
        }
    }
}
