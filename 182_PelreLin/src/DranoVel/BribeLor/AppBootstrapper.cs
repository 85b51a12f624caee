using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.BribeLor
{
    /// <summary>
    /// Builds the MEF container of the application: the exports of every assembly deployed beside
    /// the program (loaded first by AssemblyHelper.PreLoadDeployedAssemblies), with the shared event
    /// aggregator and window manager; IoC.Get and IoC.GetAll are served from it.
    /// </summary>
    public class AppBootstrapper
    {
        public CompositionContainer Container { get; private set; }

        public void Start()
        {
            AssemblyHelper.PreLoadDeployedAssemblies();
            string baseDirectory = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
            IEnumerable<Assembly> deployed = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location)
                    && Path.GetFullPath(Path.GetDirectoryName(a.Location)).StartsWith(baseDirectory.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase));
            Container = new CompositionContainer(new AggregateCatalog(deployed.Select(a => new AssemblyCatalog(a))));

            var batch = new CompositionBatch();
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue(new WindowManager());
            batch.AddExportedValue(Container);
            Container.Compose(batch);

            IoC.GetInstance = GetInstance;
            IoC.GetAllInstances = service => Container.GetExportedValues<object>(AttributedModelServices.GetContractName(service));
            IoC.BuildUp = instance => Container.SatisfyImportsOnce(instance);
        }

        private object GetInstance(Type service, string key)
        {
            string contract = string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(service) : key;
            object instance = Container.GetExportedValues<object>(contract).FirstOrDefault();
            if (instance == null)
            {
                throw new InvalidOperationException("No export of " + contract + ".");
            }
            return instance;
        }
    }
}
