using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrasaTec;
using DevExpress.XtraBars;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DocEditor.Tests
{
    /// <summary>
    /// Runs DocEditor's Main on an STA thread and acts on its window on that thread as a user does:
    /// clicks ribbon buttons and menu items, fills in file dialogs and answers message boxes.
    /// </summary>
    public sealed class EditorDriver : IDisposable
    {
        private readonly Thread _thread;
        private Exception _failure;

        static EditorDriver()
        {
            // Each test runs the program on a new thread; Mono's X input method support then crashes
            // (XFilterEvent) now and then, and a window needs none.
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
        }

        public EditorDriver(params string[] args)
        {
            _thread = new Thread(() =>
            {
                try
                {
                    typeof(DocEditorForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
                }
                catch (Exception e)
                {
                    _failure = e;
                }
            });
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = true;
            _thread.Start();
            Form = WaitFor<DocEditorForm>(f => f.IsHandleCreated);
        }

        public DocEditorForm Form { get; }
        public bool Ended => !_thread.IsAlive;
        public RichEditControl Editor => Field<RichEditControl>("richEditControl");
        public Document Document => Editor.Document;
        /// <summary>The text the editor shows.</summary>
        public string Shown => Ui(() => Editor.Controls.OfType<RichTextBox>().Single().Text);

        public T Field<T>(string name) =>
            (T)typeof(DocEditorForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);

        public R Ui<R>(Func<R> func) => (R)Form.Invoke(func);

        public void Ui(Action action) => Form.Invoke(action);

        private static Form[] OpenForms()
        {
            for (var i = 0; i < 10; i++)
            {
                try
                {
                    return Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    Thread.Sleep(20);
                }
            }
            return new Form[0];
        }

        public T WaitFor<T>(Func<T, bool> where = null) where T : Form
        {
            T form = null;
            Until(() => (form = OpenForms().OfType<T>().FirstOrDefault(f => f.Visible && !f.IsDisposed && (where == null || where(f)))) != null, typeof(T).Name);
            return form;
        }

        public void Until(Func<bool> done, string what, int timeoutMs = 30000)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (_failure != null) throw new Exception("The program failed", _failure);
                if (watch.ElapsedMilliseconds > timeoutMs) throw new TimeoutException("Waited for " + what + "; open: "
                    + string.Join(", ", OpenForms().Select(f => f.GetType().Name + " '" + f.Text + "' " + f.Visible)));
                Thread.Sleep(100);
            }
        }

        /// <summary>Clicks the ribbon button with this caption (on its page), without waiting: it may open a dialog.
        /// EndInvoke of the result hands on what the click threw (a real click's exception ends the program).</summary>
        public IAsyncResult Click(string caption)
        {
            return Form.BeginInvoke(new Action(() =>
            {
                var button = All(Form).OfType<Button>().Single(b => b.Text == caption);
                var page = button.Parent;
                while (!(page is TabPage)) page = page.Parent;
                ((TabControl)page.Parent).SelectedTab = (TabPage)page;
                button.PerformClick();
            }));
        }

        /// <summary>Chooses the menu entry of the drop-down that the bar item opened.</summary>
        public void Choose(string itemField, string caption)
        {
            PopupMenu menu = null;
            Until(() => (menu = Field<BarButtonItem>(itemField).DropDownControl)?.Menu != null && menu.Menu.Visible, "the menu of " + itemField);
            Ui(() => menu.Menu.Items.Cast<ToolStripItem>().First(i => i.Text == caption).PerformClick());
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Types the path into the open file dialog and presses its Open/Save button.</summary>
        public void ChooseFile(string path)
        {
            object dialog = null;
            var dialogForm = WaitFor<Form>(f => f.GetType().Name == "DialogForm"
                && (dialog = f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)) is FileDialog);
            object Private(string name) => typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            dialogForm.BeginInvoke(new Action(() =>
            {
                ((ComboBox)Private("fileNameComboBox")).Text = path;
                ((Button)Private("openSaveButton")).PerformClick();
            }));
        }

        /// <summary>Waits for a message box, presses the button and returns the box's text.</summary>
        public string Answer(string button)
        {
            var box = WaitFor<Form>(f => f.GetType().Name == "MessageBoxForm");
            var text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box) as string;
            box.BeginInvoke(new Action(() => box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick()));
            return text;
        }

        /// <summary>Waits until no file dialog or message box is open and the window has done what followed.</summary>
        public void WaitDialogsClosed()
        {
            Until(() => !OpenForms().Any(f => f.Visible && (f.GetType().Name == "DialogForm" || f.GetType().Name == "MessageBoxForm")), "the dialogs to close");
            Ui(() => 0);
        }

        public void LoadMergeData(string xmlPath)
        {
            Click("Load Merge Data");
            ChooseFile(xmlPath);
            Until(() => Ui(() => Editor.Options.MailMerge.DataSource) != null, "the merge data");
        }

        public void Dispose()
        {
            if (_thread.IsAlive && !Form.IsDisposed)
            {
                try
                {
                    Form.BeginInvoke(new Action(Application.Exit));
                }
                catch (InvalidOperationException)
                {
                }
            }
            _thread.Join(20000);
        }
    }
}
