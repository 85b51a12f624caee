using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NetworkTools.Tests
{
    /// <summary>
    /// Opens a program's main form as its Main does, on one UI thread that all tests share (Mono
    /// runs one WinForms UI thread per process well), and works the window from the test thread
    /// the way a user would: through its controls and the dialogs they open.
    /// </summary>
    public sealed class UiProgram : IDisposable
    {
        private static Control anchor;

        public Form Form { get; private set; }

        public UiProgram(Func<Form> create)
        {
            if (anchor == null)
            {
                Thread thread = new Thread(() =>
                {
                    Control c = new Control();
                    c.CreateControl();
                    anchor = c;
                    Application.Run();
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                Until(() => anchor != null);
            }
            // Not waited for: a form may open a message box as it is shown.
            anchor.BeginInvoke(new Action(() =>
            {
                Form = create();
                Form.Show();
            }));
            Until(() => Form != null && Run(() => Form.Visible));
        }

        public T Control<T>(string name) => (T)Field(Form, name);

        public static object Field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

        public T Run<T>(Func<T> action) => (T)anchor.Invoke(action);

        public void Run(Action action) => anchor.Invoke(action);

        /// <summary>Clicks a button without waiting, for a button whose handler opens a dialog.</summary>
        public void Click(string button) => anchor.BeginInvoke(new Action(() => Control<Button>(button).PerformClick()));

        public static Form WaitForForm(Type type, Func<Form, bool> match = null)
        {
            Form form = null;
            Until(() => (form = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => type.IsInstanceOfType(f) && f.Visible && (match == null || match(f)))) != null);
            return form;
        }

        public static void Until(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException();
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            // The ping test form cancels the first close and closes itself then, which Mono
            // ignores while the first close runs, and Mono shows a message box on that close
            // (Marshal.ReleaseThreadCache is not there): close until no window is left.
            Until(() =>
            {
                Form[] open = Run(() => Application.OpenForms.Cast<Form>().ToArray());
                foreach (Form form in open)
                    anchor.BeginInvoke(new Action(() => form.Close()));
                Thread.Sleep(200);
                return open.Length == 0;
            });
        }
    }
}
