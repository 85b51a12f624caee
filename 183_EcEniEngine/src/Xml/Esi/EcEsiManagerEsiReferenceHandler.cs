namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Default handler whose callbacks all do nothing, so loading goes on silently; derive from it
    /// and override only the events that need handling.
    /// </summary>
    public class EcEsiManagerEsiReferenceHandler : IEsiManagerEsiReferenceHandler
    {
        //! Event that will be raised when the loading of an ESI returns an EsiReference
        /*!
         * \param esiName   Name of the ESI that holds the EsiReference element.
         * \param reference Path to the ESI file.
         * 
         */
        public virtual void OnEsiReferenceFound(string esiName, string reference)
        {

        }

        //! Event that will be raised when an invalid ESI is found while loading the ESIs
        /*!
         * \param esiName   Name of an ESI file.
         * \param line      Line Number where the error occured.
         * \param pos       Position of the error in that line.
         * \param msg       Description of the error.
         */
        public virtual void OnInvalidEsiFound(string esiName, int line, int pos, string msg)
        {

        }

        //! Event that will be raised when an duplicate ESI device is found while loading several ESIs
        /*!
         * \param esiName1   Name of ESI 1.
         * \param esiName2   Name of ESI 2.
         * \param vendorId Vendor ID of the device.
         * \param productCode Product Code of the device.
         * \param revisionNo Revision No of the device.
         * \param device1 Description of device 1.
         * \param device2 Description of device 2.
         */
        public virtual void OnDuplicateDeviceFound(string esiName1, string esiName2, uint vendorId, uint productCode, uint revisionNo, string device1, string device2)
        {

        }

        //! Event that will be raised when an invalid ESI device is found while loading the ESIs
        /*!
         * \param esiName   Name of an ESI file.
         * \param vendorId Vendor ID of the device.
         * \param productCode Product Code of the device.
         * \param revisionNo Revision No of the device.
         * \param device1 Description of device 1.
         * \param device2 Description of device 2.
         */
        public virtual void OnInvalidDeviceFound(string esiName, uint vendorId, uint productCode, uint revisionNo, string device1, string device2)
        {

        }

        /// <summary>
        /// Raised when a referenced ESI cannot be loaded; esiName holds the reference, and line,
        /// pos and msg describe the error as in OnInvalidEsiFound.
        /// </summary>
        public virtual void OnInvalidEsiReferenceFound(string esiName, string reference, int line, int pos, string msg)
        {
            
        }

    }
}
