using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Answers the dialogs that an action opens, so that no test waits for a user.
    /// </summary>
    internal static class Dialogs
    {
        /// <summary>
        /// Runs the action while a Windows Forms timer saves Mono's save dialog under the file name,
        /// or cancels it when the name is null, and closes every other dialog (message boxes).
        /// </summary>
        /// <returns>The captions of the dialogs, in the order they opened.</returns>
        public static List<string> Answer(string fileName, Action action)
        {
            var dialogs = new List<Form>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Except(dialogs).ToList())
                    {
                        dialogs.Add(form);
                        var fileNameBox = form.Controls.OfType<ComboBox>()
                            .FirstOrDefault(comboBox => comboBox.DropDownStyle == ComboBoxStyle.DropDown);
                        if (fileNameBox != null && fileName != null)
                        {
                            fileNameBox.Text = fileName;
                            form.Controls.OfType<Button>().First(button => button.Text == "Save").PerformClick();
                        }
                        else
                        {
                            form.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }

            return dialogs.Select(form => form.Text).ToList();
        }
    }
}
