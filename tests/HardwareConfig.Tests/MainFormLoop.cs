using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using HWCONFIG;
using HWCONFIG.View;
using HWCONFIG.View.MainUI;
using Obledex.Diagram.Base.DeviceView.ProductList;
using SolsaVel.Common.Interface.DescriptionFile;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator as Main starts it: its main form on a message loop of its own STA thread.
    /// The test drives it from outside through the ribbon's items, found by the captions the user reads.
    /// </summary>
    internal sealed class MainFormLoop : IDisposable
    {
        private readonly Thread _thread;
        private readonly ManualResetEventSlim _shown = new ManualResetEventSlim();

        public MainFormLoop(params string[] args)
        {
            _thread = new Thread(() =>
            {
                Application.ThreadException += (s, e) => Errors.Add(e.Exception);
                Form = new Form_Main(Program.ReadStartupType(args));
                Form.Shown += (s, e) => _shown.Set();
                Form.Disposed += (s, e) => Form.DiagramControlManager?.Dispose(); // as the process's end drops it: it follows the program's one station list
                Form.Disposed += (s, e) => // and the form's hold on the connectors' packet notices (Mono invokes a closed form from another thread, which throws)
                {
                    SolsaVel.Common.Communication.Connector.COMMGR.PacketChangeNotify -= Form.PacketChangeNotify;
                    SolsaVel.Common.Communication.Connector.ModbusMaster.PacketChangeNotify -= Form.PacketChangeNotify;
                };
                Application.Run(Form);
            });
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = true;
            _thread.Start();
            Assert.True(_shown.Wait(TimeSpan.FromMinutes(1)), "the main form was not shown");
        }

        public Form_Main Form { get; private set; }

        /// <summary>The exceptions that reached the form's loop.</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Whether the form's loop has ended (the form closed).</summary>
        public bool Ended => _thread.Join(TimeSpan.FromSeconds(20));

        /// <summary>Runs on the form's thread, within whatever loop (a dialog's too) it runs now.</summary>
        public T Do<T>(Func<T> func) => (T)Form.Invoke(func);

        public void Do(Action action) => Form.Invoke(action);

        /// <summary>Clicks a ribbon item by its caption; posted, as the click may open a modal window (what it throws is
        /// kept in Errors: Mono keeps it for an EndInvoke of the post, which none calls).</summary>
        public void Click(string caption)
        {
            var item = Do(() => Item(caption));
            Form.BeginInvoke(new Action(() => { try { item.PerformClick(); } catch (Exception e) { Errors.Add(e); } }));
        }

        /// <summary>The item of a ribbon page's group that shows this caption.</summary>
        public BarItem Item(string caption) => Form.Controls.OfType<RibbonControl>().Single().Pages
            .SelectMany(page => page.Groups).SelectMany(group => group.ItemLinks.Cast<BarItemLink>())
            .Select(link => link.Item).First(item => item.Caption == caption);

        /// <summary>Answers the new-project prompt that the program's start brings up: a project of the controller in that
        /// folder; it comes back once the controller's device view is the active one.</summary>
        public void NewProject(string name, string directory, int cpu)
        {
            var prompt = (Form_NewProject)WaitFor(x => x is Form_NewProject);
            Do(() => { prompt.ProjectName = name; prompt.ProjectRootDirectory = directory; ((Button)prompt.AcceptButton).PerformClick(); });
            var select = WaitFor(x => x is Form_SelectDevice);
            Do(() =>
            {
                var list = select.Controls.OfType<ListBox>().Single();
                list.SelectedItem = list.Items.Cast<ICpuProductInfo>().Single(x => x.DeviceId == cpu);
                ((Button)select.AcceptButton).PerformClick();
            });
            WaitIdle(() => Form.DiagramControlManager.GetActiveDiagramView() != null);
        }

        /// <summary>Waits for a shown window other than the main form that matches.</summary>
        public Form WaitFor(Func<Form, bool> match)
        {
            for (var end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(100))
            {
                var form = Do(() => Application.OpenForms.Cast<Form>().FirstOrDefault(x => x != Form && x.Visible && match(x)));
                if (form != null)
                    return form;
            }
            throw new TimeoutException("no such window came up; open: " + Open() + string.Join("\n", Errors));
        }

        /// <summary>Waits until the form's thread is idle in its main loop (no dialog open) and the condition holds there.</summary>
        public void WaitIdle(Func<bool> condition = null)
        {
            for (var end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(100))
            {
                if (Do(() => !Application.OpenForms.Cast<Form>().Any(x => x != Form && x.Visible) && (condition?.Invoke() ?? true)))
                    return;
            }
            throw new TimeoutException("a dialog stayed open, or the form did not come to the state awaited; open: " + Open() + string.Join("\n", Errors));
        }

        /// <summary>The program's windows now open, with the texts they show.</summary>
        private string Open() => string.Join(", ", Do(() => Application.OpenForms.Cast<Form>()
            .Select(x => x.GetType().Name + " '" + x.Text + "' " + string.Join(" ", Descendants(x).OfType<Label>().Select(label => label.Text)) + (x.Visible ? "" : " (hidden)")).ToArray()));

        public static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));

        /// <summary>An item of the menus and bars of a control and the controls in it (their bar managers'), by its name or caption.</summary>
        public static BarItem MenuItem(Control owner, string name) => Descendants(owner).OfType<BarDockControl>().Select(x => x.Manager).Distinct()
            .SelectMany(manager => manager.Items.Cast<BarItem>().Concat(manager.Bars.Cast<Bar>().SelectMany(bar => bar.ItemLinks.Cast<BarItemLink>()).Select(link => link.Item)))
            .First(x => x.Name == name || x.Caption == name);

        /// <summary>Adds a module to the active device view from its product list's menu: Add Multiple on the focused product, one of it.</summary>
        public void AddFromProductList(string product)
        {
            var add = Do(() =>
            {
                var tree = Descendants(Descendants(Form).OfType<UserControl_ProductList>().Single()).OfType<DevExpress.XtraTreeList.TreeList>().Single();
                tree.FocusedNode = tree.FindNode(node => (tree.GetDataRecordByNode(node) as ProductListCustomNode)?.Text == product);
                Assert.NotNull(tree.FocusedNode);
                return MenuItem(tree, "barButtonAddMultiple");
            });
            Form.BeginInvoke(new Action(add.PerformClick));
            var amount = WaitFor(x => x is Obledex.Diagram.AS.DeviceView.Forms.Form_AddMultiple);
            Do(() => Descendants(amount).OfType<Button>().Single(x => x.Text == "OK").PerformClick());
            WaitIdle();
        }

        /// <summary>The diagram of the active view.</summary>
        public DevExpress.XtraDiagram.DiagramControl Diagram => Do(() => Descendants((Control)Form.DiagramControlManager.GetActiveDiagramView()).OfType<DevExpress.XtraDiagram.DiagramControl>().First());

        /// <summary>The items of the active view's diagram and of its containers, as the view draws them.</summary>
        public List<T> Drawn<T>() where T : DevExpress.XtraDiagram.DiagramItem => Do(() =>
        {
            IEnumerable<DevExpress.XtraDiagram.DiagramItem> Items(IEnumerable<DevExpress.XtraDiagram.DiagramItem> items) =>
                items.SelectMany(x => new[] { x }.Concat(x is DevExpress.XtraDiagram.DiagramContainer container ? Items(container.Items) : new DevExpress.XtraDiagram.DiagramItem[0]));
            return Items(Diagram.Items).OfType<T>().ToList();
        });

        /// <summary>Selects the first item of the active view's diagram, or of its containers, that matches, as the user's click does.</summary>
        public void Select<T>(Func<T, bool> match) where T : DevExpress.XtraDiagram.DiagramItem => Do(() => Diagram.SelectItem(Drawn<T>().First(match)));

        public void Dispose()
        {
            if (_thread.IsAlive)
            {
                Form.BeginInvoke(new Action(() => { Form.Dispose(); Application.ExitThread(); }));
                if (!_thread.Join(TimeSpan.FromSeconds(20))) // a loop that outlives its form (Mono's X11 at times) takes the next test's window events
                    _thread.Abort();
            }
        }

        /// <summary>The description files the test installed saved, no project open and no main form told of the connectors' packets, as a
        /// new process of the program finds them.</summary>
        public static void AsANewProcess()
        {
            SolsaVel.DescriptionFile.Manager.DiaReader.SaveDb(); // as the file manager leaves it for the program's start
            HWCONFIG.Project.UserProject.Station.ClearAll(); // an earlier test may have left a project open
            HWCONFIG.Project.UserProject.ResetNameAndDirectory();
            foreach (var connector in new[] { typeof(SolsaVel.Common.Communication.Connector.COMMGR), typeof(SolsaVel.Common.Communication.Connector.ModbusMaster) })
                connector.GetField("PacketChangeNotify", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null); // an earlier test's main form may hold them
        }
    }
}
