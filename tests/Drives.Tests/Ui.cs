using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a window on a UI thread of its own and works it from the test thread, as a user would:
/// through its controls and the message boxes they raise.
/// </summary>
sealed class Ui : IDisposable
{
    private readonly Thread thread;
    public Form Form { get; }

    /// <summary>Runs the program's Main (with args when given), or the form it creates when one is given.</summary>
    public Ui(Type formType, Func<Form> create = null, string[] args = null)
    {
        thread = new Thread(() =>
        {
            if (create == null)
                formType.Assembly.EntryPoint.Invoke(null, args == null ? null : new object[] { args });
            else
                Application.Run(create());
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Until(() => Application.OpenForms.Cast<Form>().ToArray().Any(f => formType.IsInstanceOfType(f) && f.IsHandleCreated && f.Visible));
        Form = Application.OpenForms.Cast<Form>().ToArray().First(f => formType.IsInstanceOfType(f));
    }

    public T Control<T>(string name) => (T)Field(Form, name);

    public static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    public T Run<T>(Func<T> action) => (T)Form.Invoke(action);

    public void Run(Action action) => Form.Invoke(action);

    /// <summary>Waits for a message box, answers it and returns its text.</summary>
    public static string Answer(DialogResult answer, int seconds = 60)
    {
        Form box = null;
        Until(() => (box = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible)) != null, seconds);
        string text = (string)Field(box, "msgbox_text");
        box.Invoke(new Action(() => box.DialogResult = answer));
        Until(() => !Application.OpenForms.Cast<Form>().Contains(box));
        return text;
    }

    [DllImport("__Internal")]
    private static extern int mono_runtime_set_main_args(int argc, string[] argv);

    /// <summary>
    /// Makes the program's own folder (Application.StartupPath, which WinForms takes from the
    /// command line) the folder beside the tests, where the program and its data files stand.
    /// </summary>
    public static void AsProgram(string exeName)
    {
        mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName) });
        // The WMI stand-in that stands beside the program, loaded before anything loads Mono's.
        Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System.Management.dll"));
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
        Run(() => Form.Close());
        thread.Join(10000);
    }
}
