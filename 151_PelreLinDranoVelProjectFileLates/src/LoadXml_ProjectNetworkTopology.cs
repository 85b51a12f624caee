/*
 * Loads a project's network topology from files in a NetworkTopology folder under the given
 * directory. If NetworkTopology.dianwcfg exists, its first NetworkTopology element is passed in
 * turn to the node, allocation and CANopen network loaders. The data exchange table file, if
 * present, is then loaded separately. Any step that fails stops the whole load with false.
 */
using PelreLin.DranoVel.IO;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_ProjectNetworkTopology
    {
        private static readonly string NWTOPOLOGY = "NetworkTopology";
        private static readonly string NWNODES = "NetworkNodes";
        private static readonly string NWALLOC = "NetworkAllocation";

        private readonly Project_NetworkTopology _projectNetwork;
        private readonly string _projectDirectory;

        public LoadXml_ProjectNetworkTopology(Project_NetworkTopology projectNetwork, string projectDirectory)
        {
            _projectNetwork = projectNetwork;
            _projectDirectory = projectDirectory;
        }

        public bool LoadXmlNetworkTopology()
        {
            try
            {
                XDocument dowNw = null;
                // For a directory D, the file read is D/NetworkTopology/NetworkTopology.dianwcfg,
                // joined with the platform's path separator.
                string networkTopologyDirectory = Path.Combine(_projectDirectory, NWTOPOLOGY);
                string networkTopologyName = Path.Combine(networkTopologyDirectory, $"{NWTOPOLOGY}.dianwcfg");
                // A missing topology file is not an error. The sections below are skipped, but the
                // data exchange file is still looked for.
                if (File.Exists(networkTopologyName))
                {
                    dowNw = XDocument.Load(networkTopologyName);
                    if (dowNw == null)
                    {
                        LogService.Error("[ProjectManagement] Network.dianwcfg load file is null");
                        return false;
                    }

                    XElement nwTopology = dowNw.Descendants(NWTOPOLOGY).FirstOrDefault();
                    if (nwTopology != null)
                    {
                        // CANopenNetwork is created as soon as a NetworkTopology element exists,
                        // even with no CANopenNetwork child, so the later loader has an object to
                        // fill.
                        _projectNetwork.CANopenNetwork = new Project_CANopenNetwork();
                        XElement nodeElement = nwTopology.Descendants(NWNODES).FirstOrDefault();
                        if (nodeElement != null)
                        {

                            // Sections load in a fixed order: nodes, allocation, then CANopen
                            // network. A failure returns at once and skips the remaining sections
                            // and the data exchange file.
                            var loadProjectNetwork1 = new LoadXml_NetworkNodes(_projectNetwork, nodeElement);
                            if (!loadProjectNetwork1.LoadNetworkNodes())
                            {
                                return false;
                            }


                        }
                        nodeElement = nwTopology.Descendants(NWALLOC).FirstOrDefault();
                        if (nodeElement != null)
                        {
                            var loadProjectNetwork = new LoadXml_NetworkAllocation(_projectNetwork, nodeElement);
                            if (!loadProjectNetwork.LoadNetworkAllocation())
                            {
                                return false;
                            }

                        }
                        nodeElement = nwTopology.Descendants("CANopenNetwork").FirstOrDefault();
                        if (nodeElement != null)
                        {
                            var loadCANopenNetwork = new LoadXml_CANopenNetwork(_projectNetwork.CANopenNetwork, nodeElement);
                            if (!loadCANopenNetwork.LoadCANopenNetwork())
                            {
                                return false;
                            }

                        }
                    }
                }


                // The data exchange table is looked up in the same NetworkTopology folder whether
                // or not the topology file existed. Without that file, DataExchangeTable is left
                // as it was.
                string data = Path.Combine(networkTopologyDirectory, LoadXml_DataExchange.DATAEXTABLE_FILENAME);
                if (File.Exists(data))
                {
                    _projectNetwork.DataExchangeTable = new Project_DataExchange();
                    LoadXml_DataExchange loadDataExchange = new LoadXml_DataExchange(_projectNetwork.DataExchangeTable, data);
                    if (!loadDataExchange.LoadXmlDataExchange())
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from reading or parsing either file, including malformed XML, are
                // logged and turned into false.
                LogService.Error("[ProjectManagement] LoadXmlNetworkTopology failed", ex);
                return false;
            }
        }
    }
}
