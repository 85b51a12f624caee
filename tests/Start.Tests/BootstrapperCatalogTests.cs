using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using Xunit;

namespace Start.Tests
{
    /// <summary>
    /// The start of the shell (182): the MEF catalog built as AppBootstrapper.Start builds it, from the
    /// assemblies AssemblyHelper preloads from beside the program, composes the command manager with
    /// every command they export. Mono can't load the types that use WPF (stand-ins), so the catalog
    /// takes each deployed assembly's parts type by type, as far as they load.
    /// </summary>
    public class BootstrapperCatalogTests
    {
        [Fact]
        public void TheDeployedCatalogComposesTheCommandManagerWithItsCommands()
        {
            new System.Windows.Application();
            AssemblyHelper.PreLoadDeployedAssemblies();
            string baseDirectory = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar);
            var catalog = new AggregateCatalog();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location)
                && Path.GetFullPath(Path.GetDirectoryName(a.Location)).StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase)))
            {
                Type[] types;
                try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types)
                {
                    try { var part = new TypeCatalog(type); if (part.Parts.Any()) catalog.Catalogs.Add(part); } catch (Exception) { }
                }
            }
            var container = new CompositionContainer(catalog);
            var batch = new CompositionBatch();
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue(new WindowManager());
            batch.AddExportedValue(container);
            container.Compose(batch);
            IoC.GetInstance = (service, key) => container.GetExportedValues<object>(string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(service) : key).FirstOrDefault();
            IoC.GetAllInstances = service => container.GetExportedValues<object>(AttributedModelServices.GetContractName(service));

            var manager = container.GetExportedValue<ICommandManager>();

            Assert.IsType<NewProjectCommand>(manager.GetCommand(typeof(NewProjectCommand)));
            Assert.True(manager.Commands.Count() > 100);
        }
    }
}
