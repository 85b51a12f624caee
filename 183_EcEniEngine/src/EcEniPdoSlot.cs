using System;
using DraneZa;

namespace EcEniEngine {
    /// <summary>
    /// Representation of physically available modules
    /// </summary>
    /// <remarks>an eni file PDO slot is not necessarily a physical slot of the modular slave. In terms of eni a slot just 
    /// represents an individual configuration that the user may want to set. For example settings for ranges 1-4 are allocated in 
    /// four individual slots even though the number of slots of the module is just one.</remarks>
    internal class EcSlotData {
        /// <summary>
        /// Custom name of the slot
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Interface to module base data
        /// </summary>
        public EcEniModuleEntry ModuleEntry { get; set; }
    }

    /// <summary>
    /// Basic interface to modules
    /// </summary>
    internal class EcEniModuleEntry {
    	
    	private EcInfoModuleClass ModuleClass {get; set;}
        /// <summary>
        /// Display-able name
        /// </summary>
        public String Name { get; private set; }
        /// <summary>
        /// Description of the module
        /// </summary>
        public String Description { get; private set; }

        /// <summary>        
        /// Holds physical information. For ADS/IOLink modules this parameter may be null.
        /// </summary>
        public EcInfoModuleType ModuleType  { get; private set; }
        /// <summary>
        /// Image data of the module
        /// </summary>
        public byte[] ImageData {
            // Prefers the module type's own image and falls back to the class image. With no
            // module type there is no image, even when a class image exists.
            get {
                if (null == ModuleType){
                    return null;
                }
                var imageData = ModuleType.ImageData16X14;
                if (null != imageData){
                    return imageData;
                }
                if (null == ModuleClass){
                    return null;
                }
                return ModuleClass.ImageData16X14;
            }
        }
        /// <summary>
        /// Image data of module class
        /// </summary>
        public byte[] ModuleClassImageData {
            get{
                if (null == ModuleClass){
                    return null;
                }
                return ModuleClass.ImageData16X14;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="moduleType">esi module type descriptor</param>
        /// <param name="moduleClass">esi module class descriptor</param>
        public EcEniModuleEntry(EcInfoModuleType moduleType, EcInfoModuleClass moduleClass) {
            ModuleType = moduleType;
            ModuleClass = moduleClass;
            // With a null module type, Name and Description stay null.
            if (moduleType != null) {
                Name = moduleType.Type;
                Description = moduleType.Name;
            }
        }
    }
}
