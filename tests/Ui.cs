using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>Plays the user's part: answers the modal windows that the code under test opens.</summary>
    internal static class Ui
    {
        /// <summary>
        /// Runs the action; each time a modal window comes on top it gets the next answer, in order
        /// (Cancel when none is left). All answers must be used. A window left unanswered for 20
        /// seconds is cancelled and fails the test.
        /// </summary>
        public static void Run(Action action, params Action<Form>[] answers)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            Form lastTop = null;
            int ticksOnTop = 0;
            Exception failure = null;
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    Form top = null;
                    foreach (Form f in Application.OpenForms)
                    {
                        if (f.Modal && f.Visible)
                            top = f;
                    }
                    if (top == null)
                        return;
                    if (top == lastTop)
                    {
                        if (++ticksOnTop == 400)
                        {
                            failure = new Exception("Not answered: " + top.Text);
                            top.DialogResult = DialogResult.Cancel;
                        }
                        return;
                    }
                    lastTop = top;
                    ticksOnTop = 0;
                    Action<Form> answer = queue.Count > 0 ? queue.Dequeue() : Press(DialogResult.Cancel);
                    // Answered from the window's own message loop, not from inside this tick,
                    // so that windows the answer opens get their turn too.
                    top.BeginInvoke((MethodInvoker)delegate
                    {
                        try
                        {
                            answer(top);
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                            top.DialogResult = DialogResult.Cancel;
                        }
                    });
                };
                timer.Start();
                action();
            }
            if (failure != null)
                throw new Exception("Answer failed", failure);
            Assert.Empty(queue);
        }

        /// <summary>Closes the window with the given result (a message box's button).</summary>
        public static Action<Form> Press(DialogResult result)
        {
            return delegate (Form f) { f.DialogResult = result; };
        }

        /// <summary>Records a message box's text, then presses the button.</summary>
        public static Action<Form> Message(List<string> texts, DialogResult result)
        {
            return delegate (Form f)
            {
                FieldInfo field = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                texts.Add(field != null ? (string)field.GetValue(f) : f.Text);
                f.DialogResult = result;
            };
        }

        /// <summary>Fills a window (through fill), then presses its OK (accept) button.</summary>
        public static Action<Form> Ok(Action<Form> fill)
        {
            return delegate (Form f)
            {
                if (fill != null)
                    fill(f);
                Click((Control)f.AcceptButton);
            };
        }

        /// <summary>Clicks a button as the user does, also when its window is not shown.</summary>
        public static void Click(Control button)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(button, new object[] { EventArgs.Empty });
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }
    }
}
